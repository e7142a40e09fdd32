/*
 * Builds a bundle out of shop rows. ClearData creates or empties the list, AddData appends shop
 * rows, and UpdatePrice sums their prices and copies the first row's product id and consumable
 * flag into the bundle. ClearData must run before AddData or UpdatePrice, since only ClearData
 * creates the list.
 */
using System.Collections.Generic;
using Data;
namespace LocalData
{
    public class SaleBundleItemData : ShopItemData
    {
        private List<ShopItemData> listItem;

        public SaleBundleItemData()
        {

        }

        public int NumberItem
        {
            get
            {
                return listItem != null ? listItem.Count : 0;
            }
        }

        public void SetSalebundleId(int id)
        {
            this.id = id;
        }

        public void AddData(BaseItemData data)
        {
            // Items that are not ShopItemData, including null, are ignored.
            if (data is ShopItemData)
            {
                listItem.Add(data as ShopItemData);
            }
        }

        public void ClearData()
        {
            if (listItem == null)
            {
                listItem = new List<ShopItemData>();
            }
            listItem.Clear();
        }

        public void UpdatePrice()
        {
            // Prices are rebuilt from zero each time, so calling this twice does not double them;
            // rows priced 1.5 and 2.5 give 4.
            price = 0f;
            price_previous = 0f;

            foreach (var item in listItem)
            {
                price += item.Price;
                price_previous += item.Price_previous;
            }

            // An empty bundle keeps its earlier product id and consumable flag.
            if (listItem.Count > 0)
            {
                productID = listItem[0].ProductID;
                consumable = listItem[0].IsConsumable ? 1 : 0;
            }
        }

        public ShopItemData GetItem(int index)
        {
            if (listItem != null && index < listItem.Count)
            {
                return listItem[index];
            }
            return null;
        }

        public List<ShopItemData> GetHeros()
        {
            List<ShopItemData> temp = null;

            if (listItem != null)
            {
                temp = listItem.FindAll(x => x.ItemType == ItemType.Hero);
            }
            // Returns null when the list was never created, and an empty list when no row has
            // ItemType.Hero.
            return temp;
        }

        public List<int> FindIndexByType(ItemType type)
        {
            if (listItem == null)
            {
                return null;
            }

            List<int> rs = null;
            for (int i = 0; i < listItem.Count; i++)
            {
                ShopItemData e = listItem[i];

                if (e != null && e.Type == (int)type)
                {
                    if (rs == null)
                    {
                        rs = new List<int>();
                    }
                    rs.Add(i);
                }
            }

            // Returns null, not an empty list, when no row matches the type.
            return rs;
        }
    }
}
