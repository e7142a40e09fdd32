/*
 * Screen for a single sale bundle: the object passed on set is cast to a sale-bundle item and
 * drawn by the shared item view.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Data;
using DG.Tweening;
using UI;
using LocalData;

namespace Shop
{
    public class ShopSalebundleScene : SSController
    {
        public UnityEngine.UI.Text TitleLb;

        public List<SaleBundleGiftItemUI> GiftsUI;
        public SaleBundleItemUI Item;

        private SaleBundleItemData data;

        public override void OnSet(object data)
        {
            base.OnSet(data);
            // Any other object type becomes null, which the item view treats as nothing to draw.
            this.data = data as SaleBundleItemData;

            LoadUI();
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        private void LoadUI()
        {
            Item.SetData(data);
        }
    }
}
