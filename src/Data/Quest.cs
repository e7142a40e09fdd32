/*
 * Keeps the player's quest progress in a dictionary keyed by quest index and saves it as JSON
 * under the PlayerPrefs key "quest". InitData builds MaxNumberQuest entries, each created with the
 * Time upgrade type. InsertData then copies count, level and receive progress from a loaded Quest
 * into those entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    [System.Serializable]
    public class Quest : IData
    {
        [JsonProperty("li")]
        public Dictionary<int, QuestItem> List;
        
        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public QuestItem GetQuest(int id)
        {
            if (List.ContainsKey(id)) return List[id];
            return null;
        }

        public override void InsertData(IChildrenData data)
        {
            if (data == null) return; 
            var questParam = data as Quest;
            if (questParam == null) return;

            // The loop runs over the current entry count, so loaded entries beyond it are ignored.
            // It reads the loaded dictionary by key i, which treats that dictionary's keys as
            // running from 0 to Count-1.
            for (int i = 0; i < List.Count; ++i)
            {
                if (questParam.List.Count > i)
                {
                    var temp = questParam.List[i];
                    // If a loaded index has no current entry, one is created with the loaded Id
                    // and Type before its data is copied.
                    if (!List.ContainsKey(i)) List[i] = new QuestItem(temp.Id, temp.Type);
                    List[i].InsertData(questParam.List[i]);
                }
            }
        }

        public override void InitData()
        {
            int count = BaseData.Instance.configQuest.MaxNumberQuest;
            List = new Dictionary<int, QuestItem>();
            for (int i = 0; i < count; ++i)
            {
                var item = new QuestItem(i, (int)UpgradeType.Time);
                List[i] = item;
            }
        }

        public override string LoadData()
        {
            return PlayerPrefs.GetString("quest");
        }

        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("quest");
        }

        public override void SaveData()
        {
            PlayerPrefs.SetString("quest", JsonConvert.SerializeObject(this));
        }
    }

    [System.Serializable]
    public class QuestItem : BaseItem
    {
        [JsonProperty("c")]
        public int Count;

        [JsonProperty("l")]
        public int Level;
        
        [JsonProperty("r")]
        public int Receive;

        public QuestItem(int id, int type)
        {
            Id = id;
            Type = type;
        }

        /// <summary>
        /// Copies the base fields first. Count, Level and Receive are copied only when the source
        /// is also a QuestItem.
        /// </summary>
        public override void InsertData(BaseItem data)
        {
            base.InsertData(data);
            var temp = data as QuestItem;
            if (temp == null) return;
            Count = temp.Count;
            Level = temp.Level;
            Receive = temp.Receive;
        }
    }
}
