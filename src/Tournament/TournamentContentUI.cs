/*
 * Shows one tab of tournament rankings in an EnhancedScroller: tab 0 is the player's group, tab 1
 * the season and tabs 2 and 3 the grand season. OnTabbarChanged asks TournamentService for that
 * tab's ranking and parses the reply by tab. It then finds the local player's row by name, stores
 * a player row in the service's PlayerData and shows or hides the pinned owner row. Finally it
 * hands the list to SetData, and LoadUI makes the scroller call back into GetNumberOfCells and
 * GetCellView. The static IndexCurrent is shared by every instance and records the tab that last
 * loaded. Each instance also keeps its own list, so going back to a tab can reuse that list
 * instead of sending a new request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Data;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace Tournament
{
    public class TournamentContentUI : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Tab number of this content. It picks both the request and the parse path, and
        /// OnTabbarChanged ignores calls for any other number.
        /// </summary>
        public int index = 0;

        /// <summary>
        /// Called only for tab 0, after a group reply parses, and it carries the group's rank.
        /// </summary>
        public System.Action<RankUserData> RankingCallback;

        public EnhancedScrollerCellView prefab;
        
        /// <summary>
        /// Pinned row for the local player. LoadUI also uses its parent's active state to decide
        /// the list height.
        /// </summary>
        public EnhancedScrollerCellView OwnerItem;

        public EnhancedScroller scroller;

        public int NumberShowOwner = 0;

        public RectTransform scrollRect;

        /// <summary>
        /// Every cell gets this same height.
        /// </summary>
        public float heightItem = 200;

        /// <summary>
        /// Full size of the list area. LoadUI takes 80 off the height when the owner row is
        /// visible.
        /// </summary>
        private Vector2 scrollSize = new Vector2(748, 480);

        /// <summary>
        /// list this is loaded
        /// </summary>
        private IList data;
        /// <summary>
        /// Rank icon type passed to season and group cells. Tab 0 sets it to the group's rank, and
        /// tab 1 sets it to None so each row uses its own rank.
        /// </summary>
        private RankType rankType;
        /// <summary>
        /// Last known position of the local player in each list. It is tried before a full search,
        /// starts at 0 and becomes -1 when the player is not found.
        /// </summary>
        private int groupIndex;
        private int seasonIndex;
        private int grandseasonIndex;

        /// <summary>
        /// Index dùng để local cache cho tổng thể không load lại từ server
        /// </summary>
        protected static int IndexCurrent = -1;

        /// <summary>
        /// Detaches from the scroller while disabled; LoadUI attaches the delegate again.
        /// </summary>
        private void OnDisable()
        {
            scroller.Delegate = null;
        }

        /// <summary>
        /// Set data và start load ui
        /// </summary>
        /// <param name="data"></param>
        private void SetData(IList data)
        {
            this.data = data;
            LoadUI();
        }

        /// <summary>
        /// Set data và start load ui
        /// </summary>
        /// <param name="data"></param>
        private void SetData(IList data, RankType rankType)
        {
            // The rank type is stored before LoadUI runs, so the cells built during the reload
            // already use it.
            this.rankType = rankType;
            SetData(data);
        }

        /// <summary>
        /// start load ui
        /// </summary>
        protected void LoadUI()
        {
            //Update size cho rectTransform scroll list
            if (index == 1 || index == 2 || index == 3)
            {
                // The owner row is only checked on tabs 1, 2 and 3. Its parent must already be
                // activated or hidden by ShowOwner…Item before this runs, or the list height will
                // be wrong.
                if (OwnerItem != null && OwnerItem.transform.parent.gameObject.activeInHierarchy)
                {
                    // With the default size, 748x480 becomes 748x400, leaving room for the pinned
                    // owner row.
                    scrollRect.sizeDelta = new Vector2(scrollSize.x, scrollSize.y - 80);
                }
                else
                {
                    scrollRect.sizeDelta = scrollSize;
                }
            }
            else
            {
                scrollRect.sizeDelta = scrollSize;
            }

            scroller.Delegate = this;

            //Check delegate not assigned to scroller
            if (scroller.Delegate == null)
            {
                scroller.Delegate = this;
            }
            else
            {
                // Makes the scroller ask again for the cell count and the cells, now from the new
                // list.
                scroller.ReloadData();
            }

            // Moves the content back to the top so a newly loaded list does not keep the old
            // scroll offset.
            scroller.ScrollRect.content.localPosition = Vector3.zero;
        }

        #region EnhancedScrollerDelegate
        /// <summary>
        /// Both row types use the same prefab cast to TournamentItemUI, and the rank shown is
        /// dataIndex + 1, so ranks start at 1. Null is returned when the prefab is not a
        /// TournamentItemUI or when the row is of neither type.
        /// </summary>
        public virtual EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var dataItem = data[dataIndex];
            if (dataItem is TournamentGrandItem)
            {
                var modelCell = scroller.GetCellView(prefab) as TournamentItemUI;
                if (modelCell != null)
                {
                    // Grand rows always get RankType.None, because their SetData draws the icon
                    // from each row's own rank.
                    modelCell.SetObjectData(data[dataIndex], dataIndex + 1, RankType.None);
                    return modelCell;
                }

            }
            else if (dataItem is TournamentItem)
            {
                var modelCell = scroller.GetCellView(prefab) as TournamentItemUI;
                if (modelCell != null)
                {
                    // For tab 0 every row gets the group's rank icon; for tab 1 each row falls
                    // back to its own rank.
                    modelCell.SetObjectData(data[dataIndex], dataIndex + 1, rankType);
                    return modelCell;
                }
            }

            return null;
        }

        public virtual float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return heightItem;
        }

        public virtual int GetNumberOfCells(EnhancedScroller scroller)
        {
            // A null list gives zero cells, so ClearData followed by a reload shows an empty list.
            if (data == null)
            {
                return 0;
            }
            return data.Count;
        }

        #endregion

        /// <summary>
        /// Load Ui nếu index bằng giá trị truyền vào
        /// </summary>
        /// <param name="index"></param>
        public virtual void OnTabbarChanged(int index)
        {
            // Every tab content receives this call, and only the one whose index matches goes on.
            if (this.index != index)
            {
                return;
            }

            // When this tab is already the one last loaded, nothing happens and the list stays as
            // it is.
            if (IndexCurrent != index)
            {
                // A negative IndexCurrent, on the first load or after ResetCacheIndex, drops this
                // instance's list so a new request is made.
                if (IndexCurrent < 0)
                {
                    data = null;
                }
                
                // IndexCurrent is set before the reply arrives, so a second call for the same tab
                // while the request is in flight sends nothing.
                IndexCurrent = index;

                if (data == null)
                {
                    var userInfo = Data.BaseUser.Instance.UserInfoData;
                    //Call api to get top group
                    Singleton<TournamentService>.Instance.GetRanking(this.index, result =>
                    {
                        // A null or empty reply goes to the error branch below.
                        if (!string.IsNullOrEmpty(result))
                        {
                            if (this.index == 0)
                            {
                                ParseGroupContent modelResult = null;
                                RankType modelRankType = RankType.Bronze;
                                // A parse failure is swallowed: modelResult stays null, so nothing
                                // is stored or shown, and the rank stays at its Bronze default.
                                try
                                {
                                    modelResult = JsonConvert.DeserializeObject<ParseGroupContent>(result);
                                    modelRankType = (RankType)modelResult.group_rank;
                                }
                                catch { }

                                if (modelResult != null)
                                {
                                    // The player's group row is stored before the list is drawn.
                                    SetPlayerGroupData(modelResult.player_list);
                                    SetData(modelResult.player_list, (RankType)modelResult.group_rank);

                                    if (RankingCallback != null)
                                    {
                                        RankingCallback.Invoke(new RankUserData()
                                        {
                                            Rank = modelRankType
                                        });
                                    }
                                }
                            }
                            else if (this.index == 1)
                            {
                                List<TournamentItem> modelResult = null;
                                try
                                {
                                    modelResult = JsonConvert.DeserializeObject<List<TournamentItem>>(result);
                                }
                                catch { }

                                // These two calls run even when parsing failed.
                                // SetPlayerSeasonData then returns at once, and the owner row
                                // shows whatever season data the service already held.
                                SetPlayerSeasonData(modelResult);
                                // Must run before SetData, because LoadUI reads the owner row's
                                // active state to size the list.
                                ShowOwnerSeasonItem();

                                if (modelResult != null)
                                {
                                    SetData(modelResult, RankType.None);
                                }
                            }
                            else if (this.index == 2 || this.index == 3)
                            {
                                List<TournamentGrandItem> modelResult = null;
                                try
                                {
                                    modelResult = JsonConvert.DeserializeObject<List<TournamentGrandItem>>(result);
                                }
                                catch { }

                                UpdatePlayerGrandSeasonData(modelResult);
                                ShowOwnerGrandSeasonItem();

                                if (modelResult != null)
                                {
                                    // The stored rankType is kept, but grand rows ignore it in
                                    // GetCellView.
                                    SetData(modelResult);
                                }
                            }
                        }
                        else
                        {
                            // The error leaves an empty list with IndexCurrent still set to this
                            // tab. Coming back later reuses the empty list instead of requesting
                            // again, unless the cache is reset or the data cleared.
                            data = new List<TournamentItem>();
                            scroller.ReloadData();

                            GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                        }
                    });
                }
                else
                {
                    // Cached path: the same list and rank type are redrawn with no request.
                    SetData(data, rankType);
                }
            }
        }

        /// <summary>
        /// Reset cache index
        /// </summary>
        public static void ResetCacheIndex()
        {
            // After this, the next OnTabbarChanged on any tab drops that tab's list and requests
            // it again.
            IndexCurrent = -1;
        }

        /// <summary>
        /// Clear data cua content de fake loading
        /// </summary>
        public void ClearData()
        {
            // The next tab change to this tab requests again only when IndexCurrent holds another
            // index; a reload before that shows zero rows.
            data = null;
        }

        public void ReloadUI()
        {
            // Only the tab that was last loaded redraws.
            if (IndexCurrent == index)
            {
                LoadUI();
            }
        }

        /// <summary>
        /// Update ui owner of season
        /// </summary>
        private void ShowOwnerSeasonItem()
        {
            // Nothing happens unless OwnerItem is a TournamentItemUI.
            var cellOwner = OwnerItem as TournamentItemUI;
            if (cellOwner != null)
            {
                var playerSeasonData = Singleton<TournamentService>.Instance.Data.PlayerData.SeasonData;
                // A zero score, a zero wave or an empty name is treated as no season entry, and
                // the row is hidden.
                if (playerSeasonData.score == 0 || playerSeasonData.wave == 0 || string.IsNullOrEmpty(playerSeasonData.player_name))
                {
                    cellOwner.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    cellOwner.transform.parent.gameObject.SetActive(true);

                    // This overload shows the row's own order as the rank.
                    cellOwner.SetData(playerSeasonData);
                }
            }
        }

        #region insert playerinfo

        private void SetPlayerSeasonData(List<TournamentItem> data)
        {
            if (data == null)
            {
                return;
            }

            UserInfo userInfo = Data.BaseUser.Instance.UserInfoData;
            TournamentData.TournamentPlayerData playerData = Singleton<TournamentService>.Instance.Data.PlayerData;
            TournamentItem modelPlayerData = null;


            // The cached position is tried first to skip the search. On a miss, FindIndex updates
            // the cache, to -1 when the name is absent.
            int index = seasonIndex;
            if (index >= 0 && index < data.Count &&
                data[index].player_name.Equals(userInfo.name))
            {
                modelPlayerData = data[index];
            }
            else
            {
                index = data.FindIndex(x => userInfo.name.Equals(x.player_name));
                seasonIndex = index;
                if (index >= 0)
                {
                    modelPlayerData = data[index];
                }
            }

            // When the player is not in the list, a row is built from the group data. If the list
            // is not empty and the season order is not positive, the order is estimated by
            // GetFakeOrder from the group score, the last row's score and the list length;
            // otherwise the stored season order is kept. If the list is empty, the order copied
            // from the group row stays.
            if (modelPlayerData == null)
            {
                TournamentItem modelGroupData = playerData.GroupData;
                TournamentItem modelSeasonData = playerData.SeasonData;

                modelPlayerData = new TournamentItem();
                modelPlayerData.InsertData(modelGroupData);

                if (data.Count > 0)
                {
                    if (modelSeasonData.order <= 0)
                    {
                        TournamentItem modelUserLast = data[data.Count - 1];
                        modelPlayerData.order = playerData.GetFakeOrder(modelGroupData.score, modelUserLast.score, data.Count);
                    }
                    else
                    {
                        modelPlayerData.order = modelSeasonData.order;
                    }
                }
            }
            else
            {
                // The order is 1-based, so the third row gets order 3. This row is the list's own
                // object, so the list entry changes too.
                modelPlayerData.order = index + 1;
            }

            // ShowOwnerSeasonItem reads back what is stored here.
            Singleton<TournamentService>.Instance.Data.PlayerData.SetPlayerSeasonData(modelPlayerData);
        }

        private void SetPlayerGroupData(List<TournamentItem> data)
        {
            if (data == null)
            {
                return;
            }

            UserInfo userInfo = Data.BaseUser.Instance.UserInfoData;
            TournamentItem modelPlayerData = null;

            int index = groupIndex;
            if (index >= 0 && index < data.Count &&
                data[index].player_name.Equals(userInfo.name))
            {
                modelPlayerData = data[index];
            }
            else
            {
                index = data.FindIndex(x => userInfo.name.Equals(x.player_name));
                groupIndex = index;
                if (index >= 0)
                {
                    modelPlayerData = data[index];
                }
            }

            // Unlike the season and grand lists, the group order is zero-based here, so the first
            // row gets 0.
            if (modelPlayerData != null && index >= 0)
            {
                modelPlayerData.order = index;
            }

            // When the player is not in the list, null is passed on.
            Singleton<TournamentService>.Instance.Data.PlayerData.SetPlayerGroupData(modelPlayerData);
        }

        private void UpdatePlayerGrandSeasonData(List<TournamentGrandItem> data)
        {
            if (data == null)
            {
                return;
            }

            UserInfo userInfo = Data.BaseUser.Instance.UserInfoData;
            TournamentData.TournamentPlayerData playerData = Singleton<TournamentService>.Instance.Data.PlayerData;
            TournamentGrandItem modelPlayerData = null;
            int index = grandseasonIndex;
            if (index >= 0 && index < data.Count &&
                data[index].player_name.Equals(userInfo.name))
            {
                modelPlayerData = data[index];
            }
            else
            {
                index = data.FindIndex(x => userInfo.name.Equals(x.player_name));
                grandseasonIndex = index;
                if (index >= 0)
                {
                    modelPlayerData = data[index];
                }
            }

            // The row is built from group data first; the second InsertData then overwrites rank
            // and country with the player info and sets elo. The order estimate uses elo instead
            // of score.
            if (modelPlayerData == null)
            {
                PlayerData modelPlayerInfoData = playerData.PlayerData;
                TournamentItem groupData = playerData.GroupData;
                TournamentGrandItem modelSeasonData = playerData.GrandSeasonData;

                modelPlayerData = new TournamentGrandItem();
                modelPlayerData.InsertData(groupData);
                modelPlayerData.InsertData(modelPlayerInfoData);

                if (data.Count > 0)
                {
                    if (modelSeasonData.order <= 0)
                    {
                        TournamentGrandItem modelUserLast = data[data.Count - 1];
                        modelPlayerData.order = playerData.GetFakeOrder(modelPlayerInfoData.elo, modelUserLast.elo, data.Count);
                    }
                    else
                    {
                        modelPlayerData.order = modelSeasonData.order;
                    }
                }
            }
            else
            {
                // The order is 1-based, as in the season list.
                modelPlayerData.order = index + 1;
            }

            Singleton<TournamentService>.Instance.Data.PlayerData.SetPlayerGrandSeasonData(modelPlayerData);
        }

        private void ShowOwnerGrandSeasonItem()
        {
            var cellOwner = OwnerItem as TournamentItemUI;
            if (cellOwner != null)
            {
                var playerSeasonData = Singleton<TournamentService>.Instance.Data.PlayerData.GrandSeasonData;
                // An Elo of 0 or an empty name hides the owner row.
                if (playerSeasonData.elo == 0 || string.IsNullOrEmpty(playerSeasonData.player_name))
                {
                    cellOwner.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    cellOwner.transform.parent.gameObject.SetActive(true);
                    // The stored order is passed in explicitly as the rank shown.
                    cellOwner.SetData(playerSeasonData, playerSeasonData.order);
                }
            }
        }
        #endregion

        #region object parse
        /// <summary>
        /// Shape of the tab 0 reply: the group rank, its players and an energy value.
        /// </summary>
        public class ParseGroupContent
        {
            [JsonProperty("0")]
            public int group_rank;

            [JsonProperty("1")]
            public List<TournamentItem> player_list;

            [JsonProperty("2")]
            public int tournament_energy;
        }
        #endregion

    }

    /// <summary>
    /// Payload of RankingCallback.
    /// </summary>
    public class RankUserData
    {
        public RankType Rank;
    }
}
