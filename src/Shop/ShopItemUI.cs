/*
 * Base for shop item views: it holds the item data passed to SetData for subclasses and offers an
 * empty ReloadData hook to override.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    public class ShopItemUI : MonoBehaviour
    {
        protected LocalData.BaseItemData data = null;
        
        public virtual void SetData(LocalData.BaseItemData data)
        {
            this.data = data;
        }

        public LocalData.BaseItemData GetData()
        {
            return data;
        }

        public virtual void ReloadData()
        {
        }
    }
}
