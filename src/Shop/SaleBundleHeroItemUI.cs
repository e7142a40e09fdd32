/*
 * Draws one hero card of a sale bundle: the hero's large icon and name from its local data, a
 * border image keyed by hero ID, and an optional colour set. The colour set is picked by hero ID
 * and applied to the unlock and name labels through gradient, outline and shadow effects.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Shop
{
    public class SaleBundleHeroItemUI : MonoBehaviour
    {
        public UnityEngine.UI.Text UnlockLb;
        public UnityEngine.UI.Image HeroBorderImg;
        public UnityEngine.UI.Image HeroImg;
        public UnityEngine.UI.Text HeroNameLb;

        /// <summary>
        /// If the hero lookup fails, the icon and name keep their old values, while the border is
        /// still loaded for heroId.
        /// </summary>
        public void SetData(int saleId, int heroId = -1)
        {
            LocalData.BaseHeroData hero = Data.BaseData.Instance.GetLocalData<LocalData.BaseHeroData>(Data.LocalDataType.Hero, heroId);
            if (hero != null)
            {
                HeroImg.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.HeroLargeIcon(heroId), true);
                HeroNameLb.text = hero.MyName;
            }

            if (HeroBorderImg != null)
            {
                HeroBorderImg.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.SaleBundleHeroBorder(heroId), true);
            }

            SaleBundleColor color = null;
            // Only hero IDs 3 and 4 get a colour set, entries 0 and 1 of the sale-bundle colours.
            // Any other ID leaves color null and the labels unchanged.
            if (heroId == 3)
            {
                color = Data.BaseData.Instance.GetColor<SaleBundleColor>(Data.ColorType.Salebundle, 0); 
            }
            else if (heroId == 4)
            {
                color = Data.BaseData.Instance.GetColor<SaleBundleColor>(Data.ColorType.Salebundle, 1);
            }

            SetColorData(color);
        }

        private void SetColorData(SaleBundleColor color)
        {
            if (color == null)
                return;

            if (UnlockLb != null)
            {
                UpdateColor(color, UnlockLb);
            }

            if (HeroNameLb != null)
            {
                UpdateColor(color, HeroNameLb);
            }
        }

        /// <summary>
        /// Each effect is optional on the label: a Gradient takes both gradient colours, every
        /// NicerOutline takes the outline colour, and a Shadow takes the shadow colour.
        /// </summary>
        protected void UpdateColor(SaleBundleColor color, UnityEngine.UI.Text text)
        {
            if (color == null)
                return;

            UnityEngine.UI.Extensions.Gradient gradient = text.GetComponent<UnityEngine.UI.Extensions.Gradient>();
            if (gradient != null)
            {
                gradient.Vertex1 = color.GradientColor;
                gradient.Vertex2 = color.GradientColor1;
            }

            NicerOutline[] nicerOutlines = text.GetComponents<NicerOutline>();
            if (nicerOutlines != null)
            {
                for (int i = 0; i < nicerOutlines.Length; i++)
                {
                    nicerOutlines[i].effectColor = color.OulineColor;
                }
            }

            UnityEngine.UI.Shadow shadow = text.GetComponent<UnityEngine.UI.Shadow>();
            if (shadow != null)
            {
                shadow.effectColor = color.ShadowColor;
            }
        }
    }

    /// <summary>
    /// Serializable so Unity can store and edit these colours as plain fields.
    /// </summary>
    [System.Serializable]
    public class SaleBundleColor
    {
        public Color GradientColor;
        public Color GradientColor1;
        public Color OulineColor;
        public Color ShadowColor;
    }
}
