/*
 * Shows one reward inside a sale bundle: a quantity label such as "x5", plus an icon and name
 * chosen by the item's type. Gem, Item and SaleBundle types each map to their own image set and
 * text key, and any other type leaves the icon and name as they were. SetData also stores the item
 * through the base class, while SetSalebundleData only draws it and ignores null.
 */
using UnityEngine;
 

namespace Shop
{
    public class SaleBundleGiftItemUI : ShopItemUI
    {
        public UnityEngine.UI.Text lbQuantity;
        public UnityEngine.UI.Text lbName;
        public UnityEngine.UI.Image img;
          
        /// <summary>
        /// data must be non-null, since its quantity is read without a check.
        /// </summary>
        public override void SetData(LocalData.BaseItemData data)
        {
            base.SetData(data);

            // Unity's implicit bool conversion skips an unassigned label.
            if(lbQuantity)
            {
                lbQuantity.text = "x" + data.Quantity.ToString();
            }

            // Type is an int, so it is compared against the ItemType enum cast to int.
            if (data.Type == (int)ItemType.Gem)
            {
                if (img != null)
                {
                    img.sprite = Data.BaseData.Instance.GetImage(ImageType.GemShop, data.Id);
                }

                if(lbName != null)
                {
                    lbName.text = GlobalFunction.GetText("gem");
                }
            }
            else if (data.Type == (int)ItemType.Item)
            {
                if (img != null)
                {
                    img.sprite = Data.BaseData.Instance.GetImage(ImageType.PowerItem, data.Id);
                }

                if (lbName != null)
                {
                    // The item ID is appended to the key, so ID 3 reads "shop/item_name3".
                    lbName.text = GlobalFunction.GetText("shop/item_name" + data.Id);
                }
            }
            else if (data.Type == (int)ItemType.SaleBundle)
            {
                if (img != null)
                {
                    img.sprite = Data.BaseData.Instance.GetImage(ImageType.SaleBundle, data.Id);
                }

                if (lbName != null)
                {
                    lbName.text = GlobalFunction.GetText("shop/salebundle_name" + data.Id);
                }
            }
        }

        /// <summary>
        /// Mirrors SetData for a ShopItemData but leaves the stored base data untouched, so GetData
        /// still returns whatever SetData last set.
        /// </summary>
        public void SetSalebundleData(LocalData.ShopItemData data)
        {
            if (data == null)
                return;

            if (lbQuantity)
            {
                lbQuantity.text = "x" + data.Quantity.ToString();
            }

            if (data.Type == (int)ItemType.Gem)
            {
                if (img != null)
                {
                    img.sprite = Data.BaseData.Instance.GetImage(ImageType.GemShop, data.Id);
                }

                if (lbName != null)
                {
                    lbName.text = GlobalFunction.GetText("gem");
                }
            }
            else if (data.Type == (int)ItemType.Item)
            {
                if (img != null)
                {
                    img.sprite = Data.BaseData.Instance.GetImage(ImageType.PowerItem, data.Id);
                }

                if (lbName != null)
                {
                    lbName.text = GlobalFunction.GetText("shop/item_name" + data.Id);
                }
            }
            else if (data.Type == (int)ItemType.SaleBundle)
            {
                if (img != null)
                {
                    img.sprite = Data.BaseData.Instance.GetImage(ImageType.SaleBundle, data.Id);
                }

                if (lbName != null)
                {
                    lbName.text = GlobalFunction.GetText("shop/salebundle_name" + data.Id);
                }
            }
        }
    }
}
