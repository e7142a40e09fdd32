using System;
using UnityEngine;

namespace Content
{
    /// <summary>
    /// One item of a BaseContentUI list: it holds its data and index and reports them to callback when selected.
    /// </summary>
    public abstract class BaseDataUI : MonoBehaviour
    {
        public int dataIndex;
        public Action<object, int> callback;

        protected object data;

        public virtual void SetData(object data, int dataIndex)
        {
            this.data = data;
            this.dataIndex = dataIndex;
        }

        public virtual void Select()
        {
            if (callback != null)
            {
                callback(data, dataIndex);
            }
        }
    }
}
