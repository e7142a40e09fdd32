/*
 * Records whether the tutorial on map 0 was skipped, as an int flag under the JSON key "0" where
 * any positive value means skipped. The constructor sets the inherited key to "tutorial_data".
 */
using Newtonsoft.Json;

namespace Data
{
    public class TutorialData : IData
    {
        [JsonProperty("0")]
        int skipMap0;
        [JsonIgnore]
        public bool IsSkipMap0
        {
            get
            {
                return skipMap0 > 0;
            }
        }

        public TutorialData() : base()
        {
            key = "tutorial_data";
        }

        /// <summary>
        /// Only mapId 0 sets a flag. Any other id changes nothing, but the data is still saved.
        /// </summary>
        public void SetAndSaveSkipMap(int mapId)
        {
            switch (mapId)
            {
                case 0:
                    skipMap0 = 1;
                    break;
                case 1:
                    break;
                default:
                    break;
            }

            SaveData();
        }

        public override void InitData()
        {
            base.InitData();
            skipMap0 = 0;
        }

        /// <summary>
        /// Copies the flag from a loaded TutorialData; sources of any other type leave it
        /// unchanged.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            base.InsertData(data);
            var temp = data as TutorialData;
            if (temp == null) return;
            skipMap0 = temp.skipMap0;
        }
    }
}
