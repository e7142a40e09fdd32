using System.Collections.Generic;
using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// An item of the player's data or of a reward: id, item type number and quantity. Saved under short
    /// JSON names, in every part that holds items.
    /// </summary>
    public class BaseItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("t")]
        public int Type { get; set; }

        [JsonProperty("q")]
        public int Quantity { get; set; }

        [JsonIgnore]
        public ItemType ItemType
        {
            get { return (ItemType)Type; }
        }

        /// <summary>
        /// Reads the id, quantity and type columns of a table row; a type that is not a number is skipped.
        /// </summary>
        public virtual void ParseData(Dictionary<string, string> data)
        {
            if (data.ContainsKey("id"))
            {
                Id = int.Parse(data["id"]);
            }
            if (data.ContainsKey("quantity"))
            {
                Quantity = int.Parse(data["quantity"]);
            }
            int type;
            if (data.ContainsKey("type") && int.TryParse(data["type"], out type))
            {
                Type = type;
            }
        }

        public virtual void InsertData(BaseItem data)
        {
            if (data == null)
            {
                return;
            }
            Id = data.Id;
            Type = data.Type;
            Quantity = data.Quantity;
        }
    }
}
