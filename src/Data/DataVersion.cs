/*
 * Keeps a version number for each downloaded file, grouped by an integer type, and persists the
 * whole table as JSON in PlayerPrefs under "version_update_data". GetVersion reports 0 for any
 * type or file never recorded, and SetVersion creates the per-type table on demand.
 */
using Newtonsoft.Json;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// Lưu Version của data tải trên host
    /// Check update resource
    /// </summary>
    public class DataVersion : IData
    {
        /// <summary>
        /// The outer key is the type and the inner key the file name. It is serialized under "v"
        /// and created lazily through Versions, since it can be null after deserializing.
        /// </summary>
        [JsonProperty(PropertyName = "v")]
        private Dictionary<int, Dictionary<string, int>> _versions;

        [JsonIgnore]
        private Dictionary<int, Dictionary<string, int>> Versions
        {
            get
            {
                if (_versions == null)
                {
                    _versions = new Dictionary<int, Dictionary<string, int>>();
                }
                return _versions;
            }
        }

        public DataVersion() : base()
        {

        }

        public int GetVersion(int type, string fileName)
        {
            int version = 0;
            if (Versions.ContainsKey(type) && Versions[type].ContainsKey(fileName))
            {
                return Versions[type][fileName];
            }
            return version;
        }

        public void SetVersion(int type, string fileName, int version)
        {
            if (!Versions.ContainsKey(type))
            {
                // Creates the per-type table first, so the assignment below cannot hit a missing
                // key.
                Versions[type] = new Dictionary<string, int>();
            }
            Versions[type][fileName] = version;
        }


        public override void ClearData()
        {
            // Removes only the stored JSON. The in-memory table keeps its entries until InitData
            // clears it.
            PlayerPrefs.DeleteKey("version_update_data");

        }

        public override void InitData()
        {
            Versions.Clear();
        }

        public override void InsertData(IChildrenData data)
        {
            DataVersion item = data as DataVersion;
            if (item != null)
            {
                // Takes over the loaded object's dictionary itself rather than copying entries, so
                // both objects then share one table.
                _versions = item.Versions;
            }
        }

        public override string LoadData()
        {
            // Returns an empty string when nothing has been saved yet.
            return PlayerPrefs.GetString("version_update_data", string.Empty);
        }

        public override void SaveData()
        {
            PlayerPrefs.SetString("version_update_data", JsonConvert.SerializeObject(this));
        }
    }
}
