/*
 * Extends the sale-bundle card with a second hero slot. It sets that slot's border from the second
 * hero in the bundle and applies colours to its labels on request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    public class SaleBundleMultiHeroItemUI : SaleBundleItemUI
    {
        public UnityEngine.UI.Image HeroImg1;
        public UnityEngine.UI.Text UnlockLb1;
        public UnityEngine.UI.Image HeroBorderImg1;
        public UnityEngine.UI.Text HeroNameLb1;

        public override void SetData(LocalData.BaseItemData dataBase)
        {
            base.SetData(dataBase);

            LocalData.SaleBundleItemData data = dataBase as LocalData.SaleBundleItemData;
            if (data == null)
                return;

            List<LocalData.ShopItemData> heros = data.GetHeros();
            // GetHeros must return a list here. With fewer than two heroes, the second border
            // keeps its old sprite.
            if (heros.Count > 1)
            {
                HeroBorderImg1.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.SaleBundleHeroBorder(heros[1].Id), true);
            }
        }

        public void SetColorData1(SaleBundleColor color)
        {
            if (color == null)
                return;

            UpdateColor(color, UnlockLb1);
            UpdateColor(color, HeroNameLb1);
        }
    }
}
