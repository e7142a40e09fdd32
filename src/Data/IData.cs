using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// A save part kept whole in PlayerPrefs under its key, as JSON of its JsonProperty members. Parts that
    /// keep another key override LoadData, SaveData and ClearData.
    /// </summary>
    public abstract class IData : IChildrenData
    {
        protected string key;

        public virtual string LoadData()
        {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public virtual void SaveData()
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(this));
        }

        public virtual void ClearData()
        {
            PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Resets to defaults, then copies in what is stored; text that is missing or does not parse
        /// leaves the defaults.
        /// </summary>
        public void LoadAndInsertData<T>() where T : IChildrenData
        {
            InitData();
            T temp = null;
            try
            {
                temp = JsonConvert.DeserializeObject<T>(LoadData());
            }
            catch (Exception)
            {
            }
            InsertData(temp);
        }
    }
}
