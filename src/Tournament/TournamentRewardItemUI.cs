/*
 * Fills one row of the rewards list: a rank name, a rank icon and a fixed set of reward slots. One
 * SetData overload takes season rewards for a RankType and shows the rank icon. The other takes
 * grand rewards plus a start and end band value, builds the label from those bounds and hides the
 * icon. Both overloads fill slot i with reward i and an icon looked up from the reward type. Only
 * hero rewards use their id as the icon key; all others use 0. Slots with no matching reward are
 * hidden.
 */
using Data;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Tournament
{
    public class TournamentRewardItemUI : MonoBehaviour
    {
        /// <summary>
        /// These reward type codes are compared with Reward.type. HeroType is the only code whose
        /// id is used to pick the icon.
        /// </summary>
        private const int EquipmentType = 0;
        private const int HeroType = 1;
        private const int PackageType = 10;
        /// <summary>
        /// These are sentinel start values for the top grand bands. TournamentRewardsScene gives
        /// rows 0 and 1 the start values -2 and -1, so those rows get fixed labels instead of a
        /// percentage.
        /// </summary>
        private const int TournamentNo1 = -2;
        private const int TournamentTop2_10 = -1;

        public List<RewardItemUI> listGift;
        public Text RankNameLb;
        public Image RankImg;
        /// <summary>
        /// Holds the icon of the slot being filled. It is reset to null for each slot.
        /// </summary>
        private Sprite sprite;

        public void SetData(List<TournamentConfig.Season.Reward> list, RankType rankType)
        {
            if (list == null)
            {
                return;
            }
            // The localisation key is built from the rank's integer value; for example, rank value
            // 2 reads "social/tournament_rank_2".
            RankNameLb.text = GlobalFunction.GetText("social/tournament_rank_" + ((int)rankType).ToString());
            RankImg.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.TournamentRankIcon(rankType), true);
            RankImg.gameObject.SetActive(true);

            // The loop runs over the slots, not the rewards. Slots past list.Count are hidden, and
            // rewards past listGift.Count get no slot.
            for (int i = 0; i < listGift.Count; i++)
            {
                sprite = null;

                if (i < list.Count)
                {
                    listGift[i].gameObject.SetActive(true);

                    int type = list[i].type;
                    int key = 0;
                    // Equipment, package and unknown types all get key 0; only a hero reward
                    // passes its id.
                    switch (type)
                    {
                        case EquipmentType:
                        {
                            key = 0;
                            break;
                        }
                        case HeroType:
                        {
                            key = list[i].id;
                            break;
                        }
                        case PackageType:
                        {
                            key = 0;
                            break;
                        }
                        default:
                        {
                            key = 0;
                            break;
                        }
                    }

                    // The raw type code is cast straight to ItemType, so the Reward.type codes
                    // must match ItemType values.
                    sprite = GlobalFunction.GetIcon((ItemType)type, key);

                    // The outer branch already holds i < list.Count, so this path activates the
                    // slot and passes it the reward and icon.
                    if (i < list.Count)
                    {
                        listGift[i].gameObject.SetActive(true);
                        listGift[i].SetData(list[i], sprite);
                    }
                    else
                    {
                        listGift[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    listGift[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The label is chosen from starRate. A value of -2 gives "1st" and -1 gives "2nd-10th";
        /// the format arguments are ignored for those two. Any other value gives a percentage band,
        /// so 0 and 5 read "0-5%".
        /// </summary>
        internal void SetData(List<TournamentConfig.GrandReward.Reward> list, int starRate, int endRate, RankType rankType)
        {
            if (list == null)
            {
                return;
            }
            if (starRate == TournamentNo1)
            {
                RankNameLb.text = string.Format("1st", starRate, endRate);
            }
            else if (starRate == TournamentTop2_10)
            {
                RankNameLb.text = string.Format("2nd-10th", starRate, endRate);
            }
            else
            {
                RankNameLb.text = string.Format("{0}-{1}%", starRate, endRate);
            }
            RankImg.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.TournamentRankIcon(rankType), true);
            // The rank sprite is still assigned, but the image is hidden, so grand rows show no
            // rank icon.
            RankImg.gameObject.SetActive(false);

            // The slot filling matches the season overload, but works on GrandReward.Reward
            // entries.
            for (int i = 0; i < listGift.Count; i++)
            {
                sprite = null;

                if (i < list.Count)
                {
                    listGift[i].gameObject.SetActive(true);

                    int type = list[i].type;
                    int key = 0;
                    switch (type)
                    {
                        case EquipmentType:
                        {
                            key = 0;
                            break;
                        }
                        case HeroType:
                        {
                            key = list[i].id;
                            break;
                        }
                        case PackageType:
                        {
                            key = 0;
                            break;
                        }
                        default:
                        {
                            key = 0;
                            break;
                        }
                    }

                    sprite = GlobalFunction.GetIcon((ItemType)type, key);

                    if (i < list.Count)
                    {
                        listGift[i].gameObject.SetActive(true);
                        listGift[i].SetData(list[i], sprite);
                    }
                    else
                    {
                        listGift[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    listGift[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
