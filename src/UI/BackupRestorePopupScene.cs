/*
 * Cloud backup and restore popup. It shows a summary of the player's progress (campaign stars,
 * tournament rank, unlocked heroes, name and country flag) and sends backup or restore requests
 * through SocialManager's Logins. On show it first makes sure the player is signed in or has
 * declined, then LoadUI fills the labels. Both actions are gated by LockScene.OpenBackupData and
 * the daily BackupRestore limits, and each wraps its cloud call in a loading overlay. The last
 * backup time is kept in PlayerPrefs under time_backup, and a successful restore replaces user
 * data from cloud JSON before writing the local restore counter and name back.
 */
using DG.Tweening;
using Newtonsoft.Json;
using SocialTD2;
using Tournament;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    //social/require_login
    public class BackupRestorePopupScene : SSController
    {
        public Text lbTimeBackup;
        public Text CampaignNormalLb;
        public Text CampaignHardLb;
        public Text TournamentRanklb;
        public Text HeroNumberLb;
        public Text NameUserlb;
        public Image CountryImg;
        /// <summary>
        /// When this is set from LockScene.IsTest, every cloud callback treats its result as
        /// success.
        /// </summary>
        bool isTest;
        public BackupRestorePopupScene()
        {

        }
        public override void OnShow()
        {
            base.OnShow();
            // Read on each show, so a change to the test flag applies the next time the popup
            // opens.
            isTest = SingletonMonoBehaviour<LockScene>.Instance.IsTest;
            //check logout
            if (!SingletonMonoBehaviour<SocialManager>.Instance.Logins.Authenticated)
            {
                var content = GlobalFunction.GetText("social/require_login");
                GlobalFunction.ShowRequirePopup(content, (result) =>
                {
                    if (result)
                    {
                        SingletonMonoBehaviour<SocialManager>.Instance.Logins.Login((loginResult) =>
                        {
                            LoadUI();
                        });
                    }
                    else
                    {
                        LoadUI();
                    }
                });
            }
            else
            {
                LoadUI();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // LoadUI later overwrites this text and blanks the label when no backup time is
            // stored.
            lbTimeBackup.text = GlobalFunction.GetText("worldmap/time_backup_late") + ": " + PlayerPrefs.GetString("time_backup");
        }

        void LoadUI()
        {
            var infoData = Data.BaseUser.Instance.InfoData;
            var userInfo = Data.BaseUser.Instance.UserInfoData;

            //load tournament
            Singleton<TournamentService>.Instance.LoadData();

            // Returns before any label is touched if lbTimeBackup is missing or destroyed; the
            // tournament load above still runs.
            if (lbTimeBackup == null)
            {
                return;
            }

            if (PlayerPrefs.HasKey("time_backup"))
            {
                lbTimeBackup.text = GlobalFunction.GetText("worldmap/time_backup_late") + ": " + PlayerPrefs.GetString("time_backup");
            }
            else
            {
                lbTimeBackup.text = string.Empty;
            }

            // Both star labels share the denominator max(MaxStar, LimitStarsMap): 45 stars with
            // MaxStar 60 and a limit of 90 show 45/90.
            CampaignNormalLb.text = infoData.GetStarNormal().ToString() + "/" + Mathf.Max(Data.BaseUser.Instance.MoneyData.MaxStar, SingletonMonoBehaviour<LockScene>.Instance.LimitStarsMap);
            CampaignHardLb.text = infoData.GetStarHard().ToString() + "/" + Mathf.Max(Data.BaseUser.Instance.MoneyData.MaxStar, SingletonMonoBehaviour<LockScene>.Instance.LimitStarsMap);
            // The rank selects a localised key, so rank 3 reads social/tournament_rank_3.
            TournamentRanklb.text = GlobalFunction.GetText("social/tournament_rank_" + Singleton<TournamentService>.Instance.Data.RankCurrent.ToString());
            // Shows the number of unlocked heroes over the total number of heroes.
            HeroNumberLb.text = infoData.GetNumberUnlockHero().ToString() + "/" + infoData.GetNumberHero();


            var social = SingletonMonoBehaviour<SocialManager>.Instance;
            var imgCountry = userInfo.country;

            // With no stored country, the device's local country code is used, lowercased so it
            // forms the flag image path under CountryImage.
            if (string.IsNullOrEmpty(imgCountry))
            {
                imgCountry = social.CountryCodeLocal.ToLower();
            }

            CountryImg.sprite = Singleton<Data.BaseData>.Instance.GetImageFromResources(Constant.ImagePath.CountryImage + imgCountry);

            var checkName = "";

            // An empty profile name falls back to the Google account name.
            if (!string.IsNullOrEmpty(userInfo.name))
            {
                checkName = userInfo.name;
            }
            else
            {
                checkName = userInfo.google_name;
            }

            NameUserlb.text = checkName;
        }
        //------------------------------------------------------UI--------------------------------------------
        public void OnClickBackupBtn()
        {
            // A backup needs the feature switch plus an allowance left in today's BackupRestore
            // counters; otherwise a coming-soon or max-number notice is shown.
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenBackupData)
            {
                if (Data.BaseUser.Instance.Daily.BackupRestore.CheckCanBackup())
                {
                    SSSceneManager.Instance.ShowLoading(0f, 10f, true, null, 0.5f);

                    {
                        SingletonMonoBehaviour<SocialManager>.Instance.Logins.SaveToCloud((result) =>
                        {
                            // The overlay is hidden before the result is checked, so it also
                            // closes on failure.
                            SSSceneManager.Instance.HideLoading(false);

                            if (isTest)
                            {
                                result = true;
                            }

                            if (result)
                            {
                                // Only a successful backup uses up one daily backup, and the count
                                // is saved at once.
                                Data.BaseUser.Instance.Daily.BackupRestore.number_backup += 1;
                                Data.BaseUser.Instance.Daily.SaveData();
                                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/backup_finish"));

                                // Stores the local time as text in the current culture's default
                                // format, which OnEnable and LoadUI later display.
                                var sTime = System.DateTime.Now.ToString();
                                PlayerPrefs.SetString("time_backup", sTime);
                                lbTimeBackup.text = GlobalFunction.GetText("worldmap/time_backup_late") + ": " + PlayerPrefs.GetString("time_backup");
                            }
                            else
                            {
                                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                            }
                        });
                    }
                }
                else
                {
                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("worldmap/max_number"));
                }
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("default/coming_soon"));
            }
        }

        public void OnClickRestorBtn()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenBackupData)
            {
                // Captured before the cloud call, so the callback reads its restore count before
                // the cloud data is applied.
                var daily = Data.BaseUser.Instance.Daily;

                if (daily.BackupRestore.CheckCanRestore())
                {
                    SSSceneManager.Instance.ShowLoading(0f, 10f, true, null, 0.5f);

                    {
                        SingletonMonoBehaviour<SocialManager>.Instance.Logins.LoadFromCloud((result) =>
                        {
                            SSSceneManager.Instance.HideLoading(false);

                            if (isTest)
                            {
                                result = true;
                                // Test mode also flags WorldMapSettingScene to return to the main
                                // menu, even before the data is checked.
                                WorldMapSettingScene.CallbackType = Gameplay.PopupCallbackType.GoToMainMenu;
                            }

                            if (result)
                            {
                                // Count and name are read before SetDataFromCloud overwrites user
                                // data, so they can be written back afterwards.
                                var count = daily.BackupRestore.number_restore;
                                var name = Data.BaseUser.Instance.UserInfoData.name;

                                // The finish notice appears before the JSON is checked, so an
                                // empty backup shows it and then the data_empty notice.
                                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/restore_finish"));

                                var json = SingletonMonoBehaviour<SocialManager>.Instance.Logins.GetDataCloud();

                                if (!string.IsNullOrEmpty(json))
                                {
                                    // Order matters: the restored data is applied, the labels
                                    // refresh from it, the local counter and name are written
                                    // back, and only then is EventManager.RestoreData called.
                                    WorldMapSettingScene.CallbackType = Gameplay.PopupCallbackType.GoToMainMenu;
                                    Data.BaseUser.Instance.SetDataFromCloud(json);
                                    LoadUI();
                                    // Example: one earlier restore gives a count of 1, so
                                    // number_restore becomes 2 whatever the cloud copy held.
                                    UpdateDataAfterRestore(count + 1, name);
                                    EventManager.RestoreData();
                                }
                                else
                                {
                                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/data_empty"));
                                }
                            }
                            else
                            {
                                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                            }
                        });
                    }
                }
                else
                {
                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("worldmap/max_number"));
                }
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("default/coming_soon"));
            }
        }

        public void OnClickSetNameBtn()
        {
            var data = new TournamentSetNameData();
            data.callback = new System.Action<bool>(HandleFinishSetName);
            // Opens the set-name popup; HandleFinishSetName reloads the labels only when it
            // reports true.
            SSSceneManager.Instance.PopUp(Constant.SceneName.TournamentSetNameScene, data);
        }

        private void HandleFinishSetName(bool obj)
        {
            if (obj)
            {
                LoadUI();
            }
        }

        void UpdateDataAfterRestore(int numberRestore, string userName)
        {
            // Reads Daily again instead of reusing the object captured before the restore.
            var dailyData = Data.BaseUser.Instance.Daily;
            var userInfoData = Data.BaseUser.Instance.UserInfoData;
            var settingData = Data.BaseUser.Instance.SettingData;

            //user info
            dailyData.BackupRestore.number_restore = numberRestore;
            dailyData.SaveData();

            //check name
            if (userName != null)
            {
                // The pre-restore name is sent only when it is non-null, not blank and different
                // from the restored name. For example, a local name A and a cloud name B sends A
                // along with the restored country and language.
                if (!userName.Equals(userInfoData.name))
                {
                    if (!string.IsNullOrEmpty(userName.Trim()))
                    {
                        userInfoData.AutoSetData();
                        Singleton<Data.PlayerService>.Instance.UpdateUserInfo(userName, userInfoData.country,
                            userInfoData.language, null, false);
                    }
                }
            }
        }
    }
}
