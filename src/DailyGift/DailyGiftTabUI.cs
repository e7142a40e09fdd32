/*
 * A tab button for one daily gift week: it sets its label, shows or hides its notification image,
 * and plays a short inward punch-scale tween when clicked.
 */
using UnityEngine;

using DG.Tweening;
using Data;
using UnityEngine.UI;
using LocalData;

namespace DailyGift
{
    public class DailyGiftTabUI : BaseButtonUI
    {
        
        public Text Namelb;

        public Image NotifyGo;

        public override void PlayAnimationClick()
        {
            transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.2f, 10, 1);
        }
        
        public void SetTabName(string name)
        {
            Namelb.text = name;
        }
        
        public void SetNotify(bool isShow)
        {
            NotifyGo.gameObject.SetActive(isShow);
        }
    }
}
