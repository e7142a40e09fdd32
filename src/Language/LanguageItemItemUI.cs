/*
 * Button holding one flag or language icon; clicks report the item's index through the callback
 * given to SetData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Language
{
    using Data;

    public class LanguageItemItemUI : BaseButtonUI
    {
        public Image image;

        private int index;
        private Action<int> OnClick;

        public void SetData(string img, int index, Action<int> OnClick)
        {
            this.index = index;
            this.OnClick = OnClick;

            // The sprite path is the country image folder plus the lowercased code, so "US" and
            // "us" load the same image.
            this.image.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.CountryImage + img.ToLower());
        }

        public override void OnClickBtn()
        {
            base.OnClickBtn();
            // A missing callback makes the click do nothing beyond the base behaviour.
            if (OnClick != null)
            {
                OnClick(index);
            }
        }

        internal void SetData(string img, int index, ImageType imgType, Action<int> OnClick)
        {
            this.index = index;
            this.OnClick = OnClick;

            // Country images use the code as the file name, while language icons are looked up by
            // index with an extra false argument; any other image type leaves the sprite
            // unchanged.
            if (imgType == ImageType.Country)
            {
                this.image.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.CountryImage + img.ToLower());
            }
            else if(imgType == ImageType.Language)
            {
                this.image.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.LanguageIcon(index), false);
            }
        }
    }
}
