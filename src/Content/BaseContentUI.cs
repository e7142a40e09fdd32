using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Content
{
    /// <summary>
    /// A list that makes one item from prefab under content for each entry of its data, reusing the items it made.
    /// </summary>
    public class BaseContentUI : MonoBehaviour
    {
        public BaseDataUI prefab;
        public Transform content;

        protected List<BaseDataUI> listItemUI = new List<BaseDataUI>();

        public virtual void SetData(IList list)
        {
            int count = list == null ? 0 : list.Count;
            for (int i = 0; i < count; i++)
            {
                if (i >= listItemUI.Count)
                {
                    listItemUI.Add(Instantiate(prefab, content != null ? content : transform));
                }
                listItemUI[i].gameObject.SetActive(true);
                listItemUI[i].SetData(list[i], i);
            }
            for (int i = count; i < listItemUI.Count; i++)
            {
                listItemUI[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Selects the item at index, at once when immediate, otherwise after delay seconds.
        /// </summary>
        public void Select(int index, bool immediate, float delay)
        {
            if (immediate)
            {
                SelectItem(index);
            }
            else
            {
                StartCoroutine(SelectLater(index, delay));
            }
        }

        private IEnumerator SelectLater(int index, float delay)
        {
            yield return new WaitForSeconds(delay);
            SelectItem(index);
        }

        private void SelectItem(int index)
        {
            if (index >= 0 && index < listItemUI.Count)
            {
                listItemUI[index].Select();
            }
        }
    }
}
