/*
 * Button view that passes reward data on to its attached reward item display.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Ads
{
    public class AdsButtonUI : BaseButtonUI
    {
        public RewardItemUI rewardItem;

        public void SetData(RewardItemData data)
        {
            rewardItem.SetData(data);
        }
    }
}
