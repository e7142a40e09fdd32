/*
 * Shop tab button whose click animation briefly shrinks it by 0.1 and springs back over 0.2
 * seconds.
 */
using Data;
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class ShopTab : BaseButtonUI
    {
        public override void PlayAnimationClick()
        {
            transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.2f, 10, 1f);
        }
    }
}
