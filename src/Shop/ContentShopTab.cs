using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// A shop tab: one cell made from itemPrefab under content for each entry of its table, reusing the cells it made.
    /// </summary>
    public class ContentShopTab : MonoBehaviour
    {
        public ShopItemUI itemPrefab;
        public Transform content;

        protected IList dataList;
        protected List<ShopItemUI> cells = new List<ShopItemUI>();

        public virtual void SetData(IList list)
        {
            dataList = list;
            int count = list == null ? 0 : list.Count;
            for (int i = 0; i < count; i++)
            {
                if (i >= cells.Count)
                {
                    cells.Add(Instantiate(itemPrefab, content != null ? content : transform));
                }
                cells[i].gameObject.SetActive(true);
                cells[i].SetData(list[i] as LocalData.BaseItemData);
            }
            for (int i = count; i < cells.Count; i++)
            {
                cells[i].gameObject.SetActive(false);
            }
        }

        public virtual void ReloadData()
        {
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].gameObject.activeSelf)
                {
                    cells[i].ReloadData();
                }
            }
        }
    }
}
