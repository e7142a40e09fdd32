/*
 * Hero slot on the gameplay loading screen: a negative id hides the slot, otherwise it shows the
 * hero's large icon and level.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LoadingHeroItemUI : MonoBehaviour
    { 
        public Image imgHero;
        public Text lbLevel;
        public GameObject heroGo;

        public void SetData(int idHero)
        {
            if (idHero >= 0)
            {
                var infoData = BaseUser.Instance.InfoData;
                // idHero must be a valid index into InfoData.Heros.
                var heroData = infoData.Heros[idHero];
                this.heroGo.SetActive(true);
                this.imgHero.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.HeroLargeIcon(idHero), true);
                this.lbLevel.text = heroData.Level.ToString();
            }
            else
            {
                this.heroGo.SetActive(false);
            }
        }
    }
}
