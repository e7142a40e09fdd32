/*
 * Runs the tournament lobby: it opens access, shows season, rank, energy and countdown, and starts
 * runs. On the first show, OnShow starts a chain of steps: it loads service data, checks the
 * connection, verifies the client version, asks for a login if needed, asks for a name if needed,
 * and fetches the config. Config success sets isOpen and calls LoadUI; login and config failures
 * close the screen. Once isOpen is set, later shows go straight to LoadUI. LoadUI requests ranking
 * and energy, starts a once-per-second countdown that OnHide stops, and resets the content tabs.
 * Buttons claim rewards, start a run or open other screens.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Comment;
using Data;
using Gameplay;
using GameData = Gameplay.GameData;
using Newtonsoft.Json;
using SimpleJSON;
using SocialTD2;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Tournament
{
    using TournamentConfig = Data.TournamentConfig;

    public class TournamentScene : SSController
    {
        public Text RankLb;
        public Text SeasonLb;
        public Text TimeReamainLb;
        public Text EnergyLb;
        public Image fillAmountTimeRemainImg;
        public Image RankImg;
        public CheckWaitConnect checkWaitConnect;
        public ShopTabbarWidget tabbarWidget;
        public TournamentContentUI[] Contents;
        /// <summary>
        /// Set only after the config loads. OnShow uses it to skip the access chain, and
        /// OnClickPlayBtn uses it to allow play.
        /// </summary>
        bool isOpen;
        TournamentData data;
        TournamentConfig config;
        TimeManager timeManager;
        TournamentService service;
        UserInfo info;
        /// <summary>
        /// These are localised unit suffixes for the countdown, read on every OnShow before any
        /// LoadUI call.
        /// </summary>
        string formatDay, formatHour, formatMinutes, formatSeconds;
        /// <summary>
        /// Raised by the restore-data event so that the next OnShow runs Start again.
        /// </summary>
        private bool isRefreshData;

        private void OnDestroy()
        {
            // Unsubscribing keeps the static event from calling into a destroyed scene.
            EventManager.OnRestoreData -= HandleOnRestoreData;
        }

        private void HandleOnRestoreData()
        {
            isRefreshData = true;
        }

        public override void Start()
        {
            base.Start();
            // Removing before adding keeps one subscription even when OnShow calls Start again.
            EventManager.OnRestoreData -= HandleOnRestoreData;
            EventManager.OnRestoreData += HandleOnRestoreData;
            // ShowTimeRemain and LoadUI read timeManager, so Start must have run before either of
            // them.
            timeManager = TimeManager.Instance;
            TDAnalytics socialTD2Analytics = SocialManager.Instance.Analytics;
            socialTD2Analytics.LogEvent("tournament_view");
        }

        public override void OnShow()
        {
            base.OnShow();
            
            if (isRefreshData)
            {
                isRefreshData = false;
                // Running Start again fetches TimeManager again and logs another view event.
                Start();
            }

            formatDay = GlobalFunction.GetText("social/format_day");
            formatHour = GlobalFunction.GetText("social/format_hour");
            formatMinutes = GlobalFunction.GetText("social/format_minutes");
            formatSeconds = GlobalFunction.GetText("social/format_seconds");
            // The user info is read again on each show, so CheckLogin and CheckNameUser see data
            // saved elsewhere.
            info = BaseUser.Instance.UserInfoData;

            if (isOpen)
            {
                LoadUI();
            }
            else
            {
                TournamentService.Instance.LoadData();
                // When the connection or the version check fails, this chain just stops; the
                // verify step shows its own popups.
                checkWaitConnect.CheckConnect(isConnect =>
                {
                    if (isConnect)
                    {
                        CheckVerifyVersion(result =>
                        {
                            if (result)
                            {
                                CheckLogin();
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Calls the server only while the response code is still None. After that, it answers at
        /// once with CheckCanPlayTournament. On a failed verify, the popup depends on the code:
        /// still None gives an internet notice, ShouldUpdate gives an update prompt that opens the
        /// store link, and any other code gives a generic error. The callback then gets false.
        /// </summary>
        private void CheckVerifyVersion(Action<bool> callback)
        {
            if (DataService.Instance.TournamentVerifyResponseCode == DataService.VerifyResponseCode.None)
            {
                DataService.Instance.VerifyTournamentVersion(data =>
                {
                    if (DataService.Instance.CheckCanPlayTournament())
                    {
                        if (callback != null)
                        {
                            callback(true);
                        }
                    }
                    else
                    {
                        if (DataService.Instance.TournamentVerifyResponseCode == DataService.VerifyResponseCode.None)
                        {
                            GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/connect_internet"));
                        }
                        else if (DataService.Instance.TournamentVerifyResponseCode == DataService.VerifyResponseCode.ShouldUpdate)
                        {
                            GlobalFunction.ShowRequirePopup
                            (
                                GlobalFunction.GetText("social/require_update_client"),
                                result =>
                                {
                                    if(result)
                                    {
                                        Application.OpenURL(SocialManager.Instance.STORE_LINK);
                                    }
                                }
                            );
                        }
                        else
                        {
                            GlobalFunction.ShowNotifyError();
                        }

                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                }, true);
            }
            else
            {
                if (callback != null)
                {
                    callback(DataService.Instance.CheckCanPlayTournament());
                }
            }
        }

        private void CheckLogin()
        {
            // A user counts as logged in when token_id is not empty.
            bool isLogined = !string.IsNullOrEmpty(info.token_id);
            Log.Info("[Tournament] TournamentUserId: " + info.token_id);
            Log.Info("[Tournament] TournamentUserName: " + info.name);
            if (isLogined)
            {
                CheckNameUser();
            }
            else
            {
                string text = GlobalFunction.GetText("social/require_login");
                text += " " + "Google Play Service";
                GlobalFunction.ShowRequirePopup
                (
                    text,
                    result =>
                    {
                        if (result)
                        {
                            SSSceneManager.Instance.ShowLoading();
                            // On a successful login, the provider's user id, provider and display
                            // name are stored and saved before the name check. On failure, the
                            // loading overlay shown above is hidden and the screen closes, with
                            // the error shown after the close.
                            SocialManager.Instance.Logins.Login
                            (
                                resultLogin =>
                                {
                                    if (resultLogin)
                                    {
                                        info.token_id = SocialManager.Instance.Logins.GetUserID();
                                        info.auth_provider = SocialManager.Instance.Logins.AuthProvider;
                                        info.google_name = SocialManager.Instance.Logins.GetNameUser();
                                        info.SaveData();
                                        CheckNameUser();
                                    }
                                    else
                                    {
                                        isOpen = false;
                                        SSSceneManager.Instance.HideLoading();
                                        SSSceneManager.Instance.Close(false, () =>
                                        {
                                            GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                                        });
                                    }
                                }
                            );
                        }
                        else
                        {
                            SSSceneManager.Instance.Close(false);
                        }
                    }
                );
            }
        }

        public override void OnHide()
        {
            base.OnHide();
            // The repeating countdown is cancelled so it does not keep running while the screen is
            // hidden.
            CancelInvoke("IncrementTime");
            if (Contents != null && Contents.Length > 0)
            {
                Contents[0].scroller.Delegate = null;
            }
        }

        public void OnClickCollectBtn()
        {
            if (!TournamentService.Instance.CheckDuringMaintenance())
            {
                // An empty or null list of unclaimed reward ids clears the badge flag; otherwise
                // the ids go on to be claimed.
                TournamentService.Instance.GetUnclaimedRankingReward(result =>
                {
                    if (result != null && result.Length > 0)
                    {
                        TournamentService.Instance.Data.SetCanReceived(true);
                        TournamentService.Instance.Data.SaveData();
                        SetReward(result);
                    }
                    else
                    {
                        TournamentService.Instance.Data.SetCanReceived(false);
                        TournamentService.Instance.Data.SaveData();
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/not_reward"));
                        UpdateNotifyReceive();
                    }
                });
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/server_maintain"));
            }
        }

        /// <summary>
        /// Sends the reward ids as JSON under key "0"; for example, ids [3, 7] become {"0":[3,7]}.
        /// The result maps ranks to reward lists, and those lists are flattened into
        /// RewardItemData. Each item is added to the user's inventory, then the info data and money
        /// data are saved and a gift popup is shown. A non-null result clears the can-receive flag
        /// even when it held no items.
        /// </summary>
        private void SetReward(int[] rewardsId)
        {
            if (rewardsId != null && rewardsId.Length > 0)
            {
                Dictionary<string, int[]> map = new Dictionary<string, int[]>();
                map["0"] = rewardsId;
                info = BaseUser.Instance.UserInfoData;
                TournamentService.Instance.ClaimRankingReward(JsonConvert.SerializeObject(map),
                    result =>
                    {
                        if (result != null)
                        {
                            List<RewardItemData> list = new List<RewardItemData>();
                            foreach (KeyValuePair<int, List<TournamentConfig.Season.Reward>> pair in result)
                            {
                                if (pair.Value != null)
                                {
                                    foreach (TournamentConfig.Season.Reward r in pair.Value)
                                    {
                                        list.Add(new RewardItemData() { Id = r.id, Type = r.type, Quantity = r.quantity });
                                    }
                                }
                            }

                            if (list.Count > 0)
                            {
                                foreach (RewardItemData reward in list)
                                {
                                    BaseUser.Instance.InfoData.AddData(reward, false);
                                }
                                BaseUser.Instance.InfoData.SaveData();
                                BaseUser.Instance.MoneyData.SaveData();

                                GlobalFunction.ShowGiftPopup(list, null, () => { });
                            }

                            TournamentService.Instance.Data.SetCanReceived(false);
                            TournamentService.Instance.Data.SaveData();

                            UpdateNotifyReceive();
                        }
                    });
            }
        }

        public void OnClickRewardBtn()
        {
            SSSceneManager.Instance.PopUp(Constant.SceneName.TournamentRewardScene);
        }

        /// <summary>
        /// Hides the loading overlay from the login path. It then loads the config at once when a
        /// name exists, or opens the set-name popup first; declining that popup closes the screen.
        /// </summary>
        private void CheckNameUser()
        {
            SSSceneManager.Instance.HideLoading();
            if (!string.IsNullOrEmpty(info.name))
            {
                GetConfig();
            }
            else
            {
                SSSceneManager.Instance.PopUp(Constant.SceneName.TournamentSetNameScene, new TournamentSetNameData() { callback = result =>
                {
                    if (result)
                    {
                        GetConfig();
                    }
                    else
                    {
                        SSSceneManager.Instance.Close(false);
                    }
                }});
            }
        }

        private void GetConfig()
        {
            // When the config fails, code 400 shows an error and 403 asks for a client update. Any
            // other code closes the screen with no message.
            TournamentService.Instance.GetConfig((code, resultConfig) =>
            {
                if (resultConfig)
                {
                    isOpen = true;
                    // The badge is refreshed from the server before the UI loads.
                    GetAndUpdateNotifyReceive();
                    LoadUI();
                }
                else
                {
                    isOpen = false;
                    SSSceneManager.Instance.Close(false, () =>
                    {
                        if (code == 400)
                        {
                            GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                        }
                        else if (code == 403)
                        {
                            GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/require_update_client"));
                        }
                    });
                }
            });
        }

        private void LoadUI()
        {
            // The service, its data and its config are stored here for use by the countdown, the
            // ranking handler and the buttons.
            data = TournamentService.Instance.Data;
            config = TournamentService.Instance.Config;
            service = TournamentService.Instance;
            if (!data.IsFirstOpen)
            {
                data.IsFirstOpen = true;
            }

            if (service.CheckDuringMaintenance())
            {
                SSSceneManager.Instance.Close(false, () =>
                {
                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/server_maintain"));
                });
            }

            foreach (TournamentContentUI content in Contents)
            {
                // Each content tab reports its ranking result through HandleCallbackGetRanking,
                // which fills the header.
                content.RankingCallback = HandleCallbackGetRanking;
            }

            // Success needs no extra step, and Invalid closes the screen asking for an update. The
            // energy label is refreshed for every result.
            TournamentService.Instance.GetPlayerRankingData(result =>
            {
                if (result == GameClientStatusCode.Success)
                {

                }
                else if (result == GameClientStatusCode.Invalid)
                {
                    SSSceneManager.Instance.Close(false, () =>
                    {
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/require_update_client"));
                    });
                }

                HandleUpdateEnergy();
            }, true);

            ShowTimeRemain(data);

            CancelInvoke("IncrementTime");
            InvokeRepeating("IncrementTime", 0f, 1f);
            // The bar shows how much of the season is left, computed once here: 43200 s left of an
            // 86400 s season gives 0.5.
            fillAmountTimeRemainImg.fillAmount = ((float)(data.SeasonEndTime - timeManager.TimeSecondsUTC)) / config.season.duration;

            // The shared cache index is reset and every tab is cleared before tab 0 is selected,
            // so the tabs refill from scratch.
            TournamentContentUI.ResetCacheIndex();
            for (int i = 0; i < Contents.Length; i++)
            {
                Contents[i].ClearData();
            }

            tabbarWidget.SetSelected(0);
        }

        private void HandleCallbackGetRanking(RankUserData obj)
        {
            // With no ranking, placeholder values are shown and local energy is set to 0.
            if (obj == null)
            {
                RankLb.text = RankType.Bronze.ToString();
                TimeReamainLb.text = "00" + formatDay + " : 00" + formatHour + " : 00" + formatMinutes + " : 00" + formatSeconds;
                SeasonLb.text = GlobalFunction.GetText("social/season_current") + " : " + 0;
                EnergyLb.text = 0.ToString();
                data.Energy = 0;
            }
            else
            {
                RankLb.text = GlobalFunction.GetText("social/tournament_rank_" + (int)obj.Rank);
                // The season number is wrapped to its position within a grand season, with a
                // remainder of 0 mapped to the last position. With 4 seasons per grand season,
                // season 8 shows 4 and season 9 shows 1.
                int season = TournamentService.Instance.GetSeasonCurrent() % TournamentConstant.NumberPerGrandSeason;
                if (season <= 0)
                {
                    season = TournamentConstant.NumberPerGrandSeason;
                }
                SeasonLb.text = GlobalFunction.GetText("social/season_current") + " : " + season;
                TournamentService.Instance.Data.RankCurrent = (int)obj.Rank;

                RankImg.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.TournamentRankIcon(obj.Rank), true);
            }
        }

        private void HandleUpdateEnergy()
        {
            ShowEnergyUI();
        }

        private void IncrementTime()
        {
            ShowTimeRemain(data);
        }

        private void ShowEnergyUI()
        {
            EnergyLb.text = "x" + data.Energy;
        }

        private void ShowTimeRemain(TournamentData data)
        {
            // Once the season end has passed, the negative remainder is clamped to 0.
            long exp = data.SeasonEndTime - timeManager.TimeSecondsUTC;
            TimeReamainLb.text = timeManager.GetTimeFormatToDDHHMMSS(exp >= 0 ? exp : 0, formatDay, formatHour, formatMinutes, formatSeconds);
        }

        private void GetAndUpdateNotifyReceive()
        {
            TournamentService.Instance.GetUnclaimedRankingReward(result =>
            {
                bool canReceive = result != null && result.Length > 0;
                TournamentService.Instance.Data.SetCanReceived(canReceive);
                TournamentService.Instance.Data.SaveData();
                UpdateNotifyReceive();
            });
        }

        private void UpdateNotifyReceive()
        {
            // The badge count is 1 while a reward can be claimed and 0 otherwise.
            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.TournamentSeason, TournamentService.Instance.Data.CanReceive ? 1 : 0);
        }

        public void OnClickPlayBtn()
        {
            // Play is checked again here because verification can switch tournament play off after
            // the screen opened. The maintenance notice then appears.
            if (!DataService.Instance.CheckCanPlayTournament())
            {
                isOpen = false;
            }
            if (isOpen)
            {
                if (!TournamentService.Instance.CheckDuringMaintenance())
                {
                    // The service answers with a PopupCallbackType. The energy label is refreshed
                    // before PlayGame acts on that answer.
                    TournamentService.Instance.CheckPlayTournament(result =>
                    {
                        ShowEnergyUI();
                        PlayGame(result);
                    }, true);
                }
                else
                {
                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/server_maintain"));
                }
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/server_maintain"));
            }
        }

        public void OnClickCommentBtn()
        {
            // Opens comments for the config's map under the endless play type. When the comment
            // screen reports back, the content tabs reload.
            CommentLikeMapItem scene = new CommentLikeMapItem() { PlayType = Gameplay.PlayType.Endless, MapId = config.GetMapId() };
            scene.Callback = ReloadUI;
            SSSceneManager.Instance.AddScreen(Constant.SceneName.CommentLikeScene, scene);
        }

        public void OnClickRulesBtn()
        {
            SSSceneManager.Instance.AddScreen(Constant.SceneName.TournamentRules, null, null, result =>
            {
                ReloadUI();
            });
        }

        private void PlayGame(PopupCallbackType type)
        {
            // Play sets the item cap from the config, switches to endless mode, closes this scene,
            // opens gameplay and logs the map and each chosen hero. Error reloads the tabs and
            // shows an error. Any other answer does nothing.
            if (type == PopupCallbackType.Play)
            {
                GameData.Instance.MaxNumberItem = (ObscuredInt)TournamentService.Instance.Config.player.max_item_usage;
                GameData.Instance.playType = Gameplay.PlayType.Endless;
                SSSceneManager.Instance.Close(true);
                if (LockScene.Instance.OpenLoadingHero)
                {
                    LoadingBar.Instance.ShowLoadingGamePlay(3f);
                }
                SSSceneManager.Instance.Screen(Constant.SceneName.Gameplay);
                SocialManager.Instance.Analytics.StartMap(GameData.Instance.MapId, "endless");
                List<int> list = GameData.Instance.listIdHero;
                foreach (int heroId in list)
                {
                    LocalData.BaseHeroData bhd = BaseData.Instance.GetLocalData<LocalData.BaseHeroData>(LocalDataType.Hero, heroId);
                    if (bhd != null)
                    {
                        SocialManager.Instance.Analytics.SelectHero(heroId, bhd.MyName);
                    }
                }

                // Local energy is reduced only after the run has been started.
                TournamentService.Instance.Data.Energy--;
            }
            else if (type == PopupCallbackType.Error)
            {
                ReloadUI();
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
            }
        }

        private void ReloadUI()
        {
            if (Contents != null)
            {
                for (int i = 0; i < Contents.Length; i++)
                {
                    // Null entries in Contents are skipped.
                    if (Contents[i] != null)
                    {
                        Contents[i].ReloadUI();
                    }
                }
            }
        }
    }
}
