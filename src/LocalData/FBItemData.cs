/*
 * Parses an '@'-separated "gift" column into a list of integers on top of the base item fields,
 * and GetQuantityGift reads one entry by index, with an optional fall-back to the last entry.
 */
using System.Collections.Generic;
namespace LocalData
{
    public class FBItemData : BaseItemData
    {

        private List<int> gifts;

        public FBItemData()
        {

        }

        public List<int> Gifts
        {
            get { return gifts; }
        }

        /// <summary>
        /// Gifts stays null when the row has no "gift" key, and GetQuantityGift then gives 0; a
        /// non-integer piece throws FormatException.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            if (data.ContainsKey("gift"))
            {
                char[] splitSymbols = new char[] { '@' };
                string[] splits = data["gift"].Split(splitSymbols);
                // A fresh list is built on each parse, so parsing again replaces earlier gifts
                // rather than adding to them.
                gifts = new List<int>();
                foreach (string gift in splits)
                {
                    gifts.Add(int.Parse(gift));
                }
            }
        }

        /// <summary>
        /// With gifts "5@10@20", index 1 gives 10, and index 7 or -1 gives 0. With canMin true,
        /// those out-of-range indexes give 20, because canMin falls back to the last entry for any
        /// index outside the list.
        /// </summary>
        public int GetQuantityGift(int index, bool canMin = false)
        {
            if (gifts != null && index < gifts.Count && index >= 0)
            {
                return gifts[index];
            }
            else if (canMin && gifts != null && gifts.Count > 0)
            {
                return gifts[gifts.Count - 1];
            }
            return 0;
        }
    }
}
