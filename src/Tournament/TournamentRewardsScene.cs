/*
 * Shows tournament rewards on two tabs that share one layout and one pool of
 * TournamentRewardItemUI rows. OnTabbarChanged calls LoadUI for index 0, which lists season
 * rewards per rank, and LoadGrandUI for any other index, which lists grand rewards by rank band.
 * Both methods read their config from TournamentService on first use and keep it in fields for
 * later switches. When the pool has fewer rows than needed, both clone giftPrefab into layout and
 * collect the rows again. Each row is then filled or hidden by its index.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using TournamentConfig = Data.TournamentConfig;

namespace Tournament
{
    public class TournamentRewardsScene : SSController
    {
        public TournamentRewardItemUI giftPrefab;
        public GameObject layout;
        public List<TournamentRewardItemUI> UIItems;
        public ShopTabbarWidget tabbar;
        /// <summary>
        /// Holds one grand reward list per row index. A null entry marks a row to hide.
        /// </summary>
        private List<List<TournamentConfig.GrandReward.Reward>> list;
        private Dictionary<int, List<TournamentConfig.Season.Reward>> rewards;
        /// <summary>
        /// Holds the band boundaries: row i shows the band from listRate[i] to listRate[i + 1].
        /// </summary>
        private List<int> listRate;
        /// <summary>
        /// The grand tab always builds this many rows: two fixed top rows and six percentage bands.
        /// </summary>
        private int grandNumberGift = 8;

        public override void OnShow()
        {
            base.OnShow();

            // Every show starts on the first tab.
            tabbar.SetSelected(0);
        }

        private void LoadUI()
        {
            if (rewards == null)
            {
                // Any exception while reading the config chain leaves rewards null, and the layout
                // is then hidden.
                try
                {
                    rewards = TournamentService.Instance.Config.season.rewards;
                }
                catch
                {
                    rewards = null;
                }
            }

            if (rewards == null)
            {
                layout.SetActive(false);
            }
            else
            {
                layout.SetActive(true);
                if (UIItems.Count < rewards.Count)
                {
                    // UIItems is only refreshed after this loop, so the bound stays the same and
                    // exactly the shortfall is cloned. For 3 rows and 5 reward ranks, 2 clones are
                    // added.
                    for (int i = 0; i < rewards.Count - UIItems.Count; i++)
                    {
                        GlobalFunction.AddChildren(giftPrefab.gameObject, layout);
                    }

                    UIItems.Clear();
                    // Passing true includes inactive children, so rows hidden on an earlier load
                    // are collected again.
                    layout.GetComponentsInChildren<TournamentRewardItemUI>(true, UIItems);
                }

                for (int i = 0; i < UIItems.Count; i++)
                {
                    // Season rewards are keyed by rank index, and row i is cast to RankType i. A
                    // rank with no entry leaves its row hidden.
                    if (rewards.ContainsKey(i))
                    {
                        UIItems[i].gameObject.SetActive(true);
                        UIItems[i].SetData(rewards[i], (RankType)i);
                    }
                    else
                    {
                        UIItems[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        private void LoadGrandUI()
        {
            TournamentConfig.GrandReward grandReward = null;
            try
            {
                grandReward = TournamentService.Instance.Config.grandReward;
                var rate = grandReward.rate;
                var rewards = grandReward.rewards;

                // The grand rows and bands are built only once. Later tab switches reuse list and
                // listRate.
                if (list == null)
                {
                    list = new List<List<TournamentConfig.GrandReward.Reward>>();
                    listRate = new List<int>();
                    for (int i = 0; i < grandNumberGift; i++)
                    {
                        int key;
                        // Rows 0 and 1 read reward keys 0 and 1 and get band starts -2 and -1, the
                        // values TournamentRewardItemUI labels as 1st and 2nd-10th.
                        if (i == 0 || i == 1)
                        {
                            key = i;
                            // A row without rewards keeps its place, so the rows after it keep
                            // their bands and rank types; it is hidden below.
                            list.Add(rewards.ContainsKey(key) ? rewards[key] : null);
                            listRate.Add(i - 2);
                        }
                        else if (i >= 2)
                        {
                            // Rows 2 to 7 read reward keys 100 to 105. With rate {5, 10, ...},
                            // listRate becomes [-2, -1, 0, 5, 10, ...], so row 1 spans -1..0 and
                            // row 2 reads "0-5%".
                            key = 100 + i - 2;
                            list.Add(rewards.ContainsKey(key) ? rewards[key] : null);
                            if (rate != null)
                            {
                                // Row 2 adds a leading 0 plus rate[0], and each later row adds
                                // rate[i-2], so row i reads its band as
                                // listRate[i]..listRate[i+1].
                                if (i == 2)
                                {
                                    listRate.Add(0);
                                    key = (i - 2);
                                    if (key >= 0 && key < rate.Length)
                                    {
                                        listRate.Add(rate[key]);
                                    }
                                }
                                else
                                {
                                    key = (i - 2);
                                    if (key >= 0 && key < rate.Length)
                                    {
                                        listRate.Add(rate[key]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // A failure while reading the config is not rethrown. The check below decides
                // whether anything is drawn.
                grandReward = null;
            }

            if (list == null)
            {
                return;
            }

            layout.SetActive(true);
            // This grows the pool the same way LoadUI does, but to the fixed count of grand rows.
            if (UIItems.Count < grandNumberGift)
            {
                for (int i = 0; i < grandNumberGift - UIItems.Count; i++)
                {
                    GlobalFunction.AddChildren(giftPrefab.gameObject, layout);
                }

                UIItems.Clear();
                layout.GetComponentsInChildren<TournamentRewardItemUI>(true, UIItems);
            }

            int count = list.Count;
            for (int i = 0; i < UIItems.Count; i++)
            {
                if (i < count && list[i] != null)
                {
                    UIItems[i].gameObject.SetActive(true);
                    // The band is read from the two neighbouring boundaries, and the row index
                    // doubles as the rank type used for its icon.
                    UIItems[i].SetData(list[i], listRate[i], listRate[i + 1], (RankType)i);
                }
                else
                {
                    UIItems[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnTabbarChanged(int index)
        {
            if (index == 0)
            {
                LoadUI();
            }
            else
            {
                LoadGrandUI();
            }
        }
    }
}
