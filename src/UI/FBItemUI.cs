/*
 * Refreshes one Facebook action tile from saved counters and the action's tier data. It shows
 * progress as count / Quantity and the next reward amount, shows receiveGo once the count reaches
 * Quantity, and fills the per-tier gift rows for invite and share.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UI
{
    public class FBItemUI : MonoBehaviour
    {
        public Text lbQuantity;
        public Text lbCount;
        public GameObject receiveGo;
        public List<FBGiftItemUI> Gifts;

        Data.FacebookData facebook;
        Data.DailyFacebook facebookDaily;

        public void SetData(Data.FBType type)
        {
            facebook = Data.BaseUser.Instance.SocialData.facebook;
            facebookDaily = Data.BaseUser.Instance.Daily.Facebook;
            LocalData.FBItemData item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(Data.LocalDataType.Facebook, (int)type);

            int count = 0;
            if (type == Data.FBType.LIKE)
            {
                count = facebook.like;
            }
            else if (type == Data.FBType.INVITE)
            {
                count = facebookDaily.invite;
                // Rows fill up to the smaller of the tier list and the row list, and extra UI rows
                // keep their previous content.
                for (int i = 0; i < item.Gifts.Count; i++ )
                {
                    if (i < Gifts.Count)
                    {
                        Gifts[i].SetData(item.GetQuantityGift(i), "social/friend");
                    }

                }
            }
            else if (type == Data.FBType.SHARE)
            {
                count = facebookDaily.share;
                for (int i = 0; i < item.Gifts.Count; i++)
                {
                    if (i < Gifts.Count)
                    {
                        // Tiers below min(count, last index) are greyed. With 4 tiers, count 2
                        // greys rows 0–1, while count 10 greys rows 0–2; the last row stays lit
                        // because it repeats for later shares.
                        Gifts[i].SetData(item.GetQuantityGift(i), "social/share_" + (i + 1), i < Mathf.Min(count, item.Gifts.Count - 1));
                    }
                }
            }
            else if (type == Data.FBType.JOIN)
            {
                count = facebook.join;
            }

            if (lbCount != null)
            {
                lbCount.text = count.ToString() + " / " + item.Quantity.ToString();
            }

            if (lbQuantity != null)
            {
                // The count is used directly as the index of the next tier, with a fallback to the
                // last tier once the count exceeds the list.
                lbQuantity.text = item.GetQuantityGift(count, true).ToString();
            }

            receiveGo.SetActive(count >= item.Quantity);
        }

        public void OnClickBtn()
        { }
    }
}
