/*
 * Holds the row models for the ranking lists and the cell that draws them. TournamentItem is a
 * season or group row with score and wave, and TournamentGrandItem is a grand season row with Elo;
 * both read from numeric JSON keys. TournamentItemUI fills one cell: a season row switches on the
 * season panel, a grand row the grand panel. SetObjectData picks the overload by the row's runtime
 * type, which is how the scroller list calls it. TournamentResultSceneData carries the
 * end-of-match numbers from TournamentGamePlay.
 */
using Data;
using EnhancedUI.EnhancedScroller;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tournament
{
    #region item ui tournament
    /// <summary>
    /// item config
    /// </summary>
    public class TournamentItem
    {
        /// <summary>
        /// Keys differ between the two row classes: here "1" is player_name, while in
        /// TournamentGrandItem "1" is player_id.
        /// </summary>
        [JsonProperty("0")]
        public long order;

        [JsonProperty("1")]
        public string player_name;

        [JsonProperty("2")]
        public string country;

        [JsonProperty("3")]
        public List<int> used_heroes;

        [JsonProperty("4")]
        public int score;

        [JsonProperty("5")]
        public int wave;

        [JsonProperty("6")]
        public int rank;

        /// <summary>
        /// Copies every field. The used_heroes list is shared, not copied, and a null argument
        /// leaves this row unchanged.
        /// </summary>
        public void InsertData(TournamentItem data)
        {
            if (data == null)
            {
                return;
            }

            this.order = data.order;
            this.player_name = data.player_name;
            this.country = data.country;
            this.used_heroes = data.used_heroes;
            this.score = data.score;
            this.wave = data.wave;
            this.rank = data.rank;
        }
    }

    #endregion

    /// <summary>
    /// item config grann season
    /// </summary>
    public class TournamentGrandItem
    {
        [JsonProperty("0")]
        public long order;

        [JsonProperty("1")]
        public string player_id;

        [JsonProperty("2")]
        public string player_name;

        [JsonProperty("3")]
        public string country;

        [JsonProperty("4")]
        public int rank;

        [JsonProperty("5")]
        public long elo;    

        [JsonProperty("6")]
        public List<int> used_heroes;

        /// <summary>
        /// Copies the shared fields only; player_id and elo are left as they are.
        /// </summary>
        internal void InsertData(TournamentItem data)
        {
            if (data == null)
            {
                return;
            }

            this.order = data.order;
            this.player_name = data.player_name;
            this.country = data.country;
            this.used_heroes = data.used_heroes;
            this.rank = data.rank;
        }



        /// <summary>
        /// Sets rank, elo and country from player info, replacing what the TournamentItem overload
        /// copied.
        /// </summary>
        internal void InsertData(PlayerData data)
        {
            if (data == null)
            {
                return;
            }

            this.rank = data.rank;
            this.elo = data.elo;
            this.country = data.country;
        }
    }

    /// <summary>
    /// Cell item ui
    /// </summary>
    public class TournamentItemUI : EnhancedScrollerCellView
    {
        #region First season
        public Text rankLb;
        public Text nameLb;
        public Text waveLb;
        public Text scoreLb;
        public Image countryImg;
        public Image RankImg;
        public Image[] heroImgs;
        #endregion

        #region First Grand season
        public Text eloLb;
        #endregion

        #region active Season
        /// <summary>
        /// SetActive keeps exactly one of these two panels on.
        /// </summary>
        public GameObject seasonGo;
        public GameObject grandSeasonGo;
        #endregion

        /// <summary>
        /// This overload does not set RankImg; the callers set it afterwards.
        /// </summary>
        internal void SetData(TournamentItem data, long order)
        {
            if (data == null)
            {
                return;
            }

            SetActive(true);

            // Order 0 shows "0" and 9999 shows "9999", while 10000 or -1 show "N/A".
            if (order >= 0 && order < 10000)
            {
                rankLb.text = order.ToString();
            }
            else
            {
                rankLb.text = "N/A";
            }


            nameLb.text = data.player_name;
            waveLb.text = data.wave.ToString();
            scoreLb.text = data.score.ToString();
            countryImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources("CountryImage/" + data.country, false);

            if (data.used_heroes != null)
            {
                // Icons beyond the hero count are hidden, and heroes beyond the icon count are not
                // shown; with 5 icons and 3 heroes, the first three are shown.
                for (int i = 0; i < heroImgs.Length; i++)
                {
                    if (i < data.used_heroes.Count)
                    {
                        heroImgs[i].gameObject.SetActive(true);
                        heroImgs[i].sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.HeroIcon(data.used_heroes[i]), true);
                    }
                    else
                    {
                        heroImgs[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (var item in heroImgs)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        internal void SetData(TournamentGrandItem data, long order)
        {
            if (data == null)
            {
                return;
            }

            // False switches on the grand season panel.
            SetActive(false);

            if (order >= 0 && order < 10000)
            {
                rankLb.text = order.ToString();
            }
            else
            {
                rankLb.text = "N/A";
            }

            nameLb.text = data.player_name;
            eloLb.text = data.elo.ToString();
            countryImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources("CountryImage/" + data.country, false);

            if (data.used_heroes != null)
            {
                for (int i = 0; i < heroImgs.Length; i++)
                {
                    if (i < data.used_heroes.Count)
                    {
                        heroImgs[i].gameObject.SetActive(true);
                        heroImgs[i].sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.HeroIcon(data.used_heroes[i]), true);
                    }
                    else
                    {
                        heroImgs[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (var item in heroImgs)
                {
                    item.gameObject.SetActive(false);
                }
            }

            // Grand rows always take the rank icon from their own rank.
            RankImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.TournamentRankIcon((RankType)data.rank), true);
        }

        /// <summary>
        /// The base data is filled even when null, since that overload returns on null. Then an
        /// explicit rank type wins over the row's own rank; the group tab uses this to give every
        /// row its group icon.
        /// </summary>
        internal void SetData(TournamentItem data, long index, RankType type)
        {
            SetData(data, index);

            if (data == null)
            {
                return;
            }

            if (type != RankType.None)
            {
                RankImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.TournamentRankIcon(type), true);
            }
            else
            {
                RankImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.TournamentRankIcon((RankType)data.rank), true);
            }
        }

        /// <summary>
        /// Row objects of any other type leave the cell unchanged.
        /// </summary>
        internal void SetObjectData(object data, long order, RankType type)
        {
            if (data is TournamentItem)
            {
                SetData((TournamentItem)data, order, type);
            }
            else if (data is TournamentGrandItem)
            {
                SetData((TournamentGrandItem)data, order);
            }
        }

        internal void SetData(TournamentItem data)
        {
            // Shows the row's own stored order as the rank, as used for the pinned owner row.
            SetData(data, data.order);

            if (data == null)
            {
                return;
            }

            RankImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.TournamentRankIcon((RankType)data.rank), true);
        }

        /// <summary>
        /// Active ui start Season
        /// </summary>
        /// <param name="isActiveSeason"></param>
        private void SetActive(bool isActiveSeason)
        {
            seasonGo.SetActive(isActiveSeason);
            grandSeasonGo.SetActive(!isActiveSeason);
        }
    }

    #region Receive result
    /// <summary>
    /// obj result parse request
    /// </summary>
    public class TournamentResultSceneData
    {
        /// <summary>
        /// Filled by GetResultEndGameData; Wave counts only the waves that were called early.
        /// </summary>
        public int Wave;
        public int EnemiesKilled;
        public float Score;
        public float BestScore;
    }
    #endregion
}
