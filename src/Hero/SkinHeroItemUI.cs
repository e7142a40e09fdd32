/*
 * Toggle item for one hero skin: SetData stores the skin, the hero and a callback and joins the
 * shared toggle group; turning the toggle on sends a ContentSkinData describing the skin's lock
 * and ownership.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hero
{
    using Data;
    using Unit;

    public class SkinHeroItemUI : BaseToggleUI
    {
        public Image Img;
        private System.Action<ContentSkinData> callback;
        private Unit.SkinHero skin;
        private HeroItem data;
        public void SetData(SkinHero skin, HeroItem data, ToggleGroup group, System.Action<ContentSkinData> OnChange)
        {
            this.skin = skin;
            this.data = data;
            this.callback = OnChange;
            Img.sprite = skin.skillImg;
            toggle.group = group;
        }

        public override void OnValueChanged(bool isOn)
        {
            base.OnValueChanged(isOn);
            if (isOn && callback != null)
            {
                callback(new ContentSkinData
                {
                    idHero = data.Id,
                    indexSkin = skin.index,
                    isLock = skin.isLock,
                    isOwner = data.Skins.Contains(skin.index) || skin.index == 0
                });
            }
        }

        internal void Select()
        {
            // Turning the toggle off first forces a change, so the callback fires even when this
            // item was already selected.
            if (toggle.isOn)
            {
                toggle.isOn = false;
            }
            toggle.isOn = true;
        }
    }

}
