using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// The player's belongings beside money and heroes: the runes, saved under "assetsory_data".
    /// </summary>
    public class AssetsoryData : IData
    {
        [JsonProperty("r")]
        RuneData runeData;

        public AssetsoryData()
        {
            key = "assetsory_data";
        }

        [JsonIgnore]
        public RuneData RuneData
        {
            get
            {
                if (runeData == null) runeData = new RuneData();
                return runeData;
            }
        }

        public override void InitData()
        {
            RuneData.InitData();
        }

        public override void InsertData(IChildrenData data)
        {
            var temp = data as AssetsoryData;
            if (temp == null) return;
            RuneData.InsertData(temp.runeData);
        }
    }
}
