/*
 * Displays one rolled rune: an icon chosen by id and star, a background chosen by star, and a bar
 * filled in proportion to the star level.
 */
namespace Shop
{
    using UnityEngine;
    using UnityEngine.UI;
    using Data;

    public class RuneItemUI : MonoBehaviour
    {
        public Image img;
        public Image imgBg;
        public Image imgStar;
        internal virtual void SetData(RuneItem runeItem)
        {
            // Null hides the background and empties the bar, but leaves the icon sprite as it was.
            if (runeItem == null)
            {
                imgBg.gameObject.SetActive(false);
                imgStar.fillAmount = 0;
                return;
            }
            var id = runeItem.Id;
            var star = runeItem.Star;
            int maxstar = Singleton<BaseData>.Instance.config.RuneMaxStar;
            // Stars start at 0, so both sides add one. Star 2 with RuneMaxStar 5 fills 3/6, which
            // is 0.5.
            var amount = ((float)(star + 1))/((float)(maxstar + 1));

            imgBg.gameObject.SetActive(true);
            img.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.RuneIcon(id,star), true);
            imgBg.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.RuneBg(star), true);
            imgStar.fillAmount = amount;
        }
    }
}
