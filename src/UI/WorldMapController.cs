/*
 * Runs the world map screen. On enable it slides the edge UI in, refreshes every badge and sale
 * button, adds online time to analytics and destroys any leftover gameplay scene. On show it
 * either starts the tutorial map directly or may schedule the daily check-in screen, then binds
 * the map buttons. A battle result stored by OnSet in the `data` field steers OnShow: victory data
 * plays the completion effect, which chains into new-map effects, and SetMapUI clears the field
 * last so later shows rebind the buttons normally. Button handlers open other screens behind
 * LockScene flags, time those visits for analytics, route sale bundles and tournament entry, and
 * drive a reward-video flow in which a watched ad marks a reward pending, uses up a daily view and
 * grants the gift 0.3 s later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using Data;
using UI;
using Gameplay;
using static Constant;
using UnityEngine.SceneManagement;
using WorldMap;
using Tournament;
using Quest;
using LocalData;
using Ads;
using Shop;
using IAPTD2;
using Firebase.Analytics;
using SocialTD2;
using CodeStage.AntiCheat.ObscuredTypes;

namespace UI
{
    public class WorldMapController : SSController
    {
        public GameObject settingGo;
        public GameObject btnMapContents;
        /// <summary>
        /// Shown only while the first saved map has zero stars; OnSet checks it for null before
        /// using it.
        /// </summary>
        public GameObject startHereGo;
        /// <summary>
        /// Each of the four lists holds UI elements that Init tweens in from just past the matching
        /// screen edge.
        /// </summary>
        public List<GameObject> listMoveLeft;
        public List<GameObject> listMoveRight;
        public List<GameObject> listMoveTop;
        public List<GameObject> listMoveBot;
        public GameObject encyGo;
        public GameObject questGo;
        public GameObject upgradeGo;
        public GameObject heroGo;
        public GameObject shopGo;
        public GameObject facebookGo;
        /// <summary>
        /// Shown by UpdateBadge only when CheckOpenSalebundle passes for sale-bundle entry 0; the
        /// next button does the same for entry 1.
        /// </summary>
        public GameObject saleBundle0Btn;
        public GameObject saleBundle1Btn;
		/// <summary>
		/// Visible while the champion sale is open; UpdateBadge also pushes the remaining time into
		/// its WorldMapChampionPackageButtonUI.
		/// </summary>
		public GameObject SalebundleChampionBtn;
        public Canvas worldMapCanvas;
        /// <summary>
        /// Shows the gift of reward-video entry 0 and is visible only while the reward-video badge
        /// is 1.
        /// </summary>
        public AdsButtonUI adsItem;
		
        /// <summary>
        /// Filled on first use from btnMapContents; each button's list index becomes its id and is
        /// used as the index into InfoData.Maps.
        /// </summary>
        List<ButtonMapUI> listBtnMap;

        /// <summary>
        /// Cleared only when the check-in screen is actually scheduled and never set back, so the
        /// automatic check-in opens at most once per controller instance.
        /// </summary>
        bool isShowCheckIn = true;

        /// <summary>
        /// Battle result stored by OnSet; OnShow reads it in GA, in the check-in test and in the
        /// music choice before SetMapUI sets it back to null.
        /// </summary>
        RewardGamePlayData data;

        /// <summary>
        /// Keeps the victory result after `data` is cleared, and is the value handed to
        /// PlayAnimCompleteMap.
        /// </summary>
        RewardGamePlayData dataTemp;

        /// <summary>
        /// Taps on the hidden debug button counted within a one-second window; OnEnable resets it.
        /// </summary>
        int clickCheatCount = 0;

        /// <summary>
        /// Time.time in hours at the last GATournament call; the difference from the current value
        /// is the online time added.
        /// </summary>
        float timeGame = 0.0f;

        /// <summary>
        /// Shows or hides each feature button from its LockScene unlock flag once at start-up, and
        /// renders the canvas through the scene manager's solid camera.
        /// </summary>
        public override void Start()
        {
            base.Start();
            encyGo.SetActive(SingletonMonoBehaviour<LockScene>.Instance.OpenEncyclopedia);
            questGo.SetActive(SingletonMonoBehaviour<LockScene>.Instance.OpenQuest);
            upgradeGo.SetActive(SingletonMonoBehaviour<LockScene>.Instance.OpenUpgrade);
            heroGo.SetActive(SingletonMonoBehaviour<LockScene>.Instance.OpenHeroRoom);
            shopGo.SetActive(SingletonMonoBehaviour<LockScene>.Instance.OpenShop);
            facebookGo.SetActive(SingletonMonoBehaviour<LockScene>.Instance.OpenFacebook);
            worldMapCanvas.worldCamera = SSSceneManager.Instance.GetSolidCamera();
        }

        /// <summary>
        /// Stores the payload passed in when the screen is set and updates the start-here marker
        /// from the first map's stars.
        /// </summary>
        public override void OnSet(object data)
        {
            base.OnSet(data);

            if (startHereGo != null && Data.BaseUser.Instance.InfoData.Maps != null && Data.BaseUser.Instance.InfoData.Maps.Count > 0)
            {
                startHereGo.SetActive(Data.BaseUser.Instance.InfoData.Maps[0].Star == 0);
            }

            // A payload of any other type, including null, leaves the stored result as it was.
            if (data is RewardGamePlayData)
            {
                this.data = data as RewardGamePlayData;
            }         
        }

        /// <summary>
        /// Runs on every enable, so the slide-in tweens replay and all badges are recomputed each
        /// time the map comes back.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            // Restores normal time scale in case a previous screen left it changed.
            Time.timeScale = 1;
            Init();
            Singleton<IAPManager>.Instance.Init();
            UpdateBadge();
            clickCheatCount = 0;
            GATournament();
            // Gameplay scenes are destroyed first so that their assets are no longer referenced
            // when the collection and unload calls below run.
            SSSceneManager.Instance.DestroyScenesFrom(SceneName.Gameplay);
            GC.Collect();
            Resources.UnloadUnusedAssets();
			// Hands this canvas's sorting order to the root scene's
			// UpdateSortOrderCanvasHomeScene.
			RootScene rootScene = SSSceneManager.Instance as RootScene;
			rootScene.UpdateSortOrderCanvasHomeScene(worldMapCanvas.sortingOrder);
        }

        public override void OnShow()
        {
            base.OnShow();
            // GA runs before SetMapUI because it reads the battle result that SetMapUI clears.
            GA();
            SSSceneManager.Instance.HideLoading(false);
            if(Data.BaseUser.Instance.InfoData.Maps != null && Data.BaseUser.Instance.InfoData.Maps.Count > 0)
            {
                // The tutorial runs when the first map has no stars and has not been skipped: it
                // forces map 0, level 0 and hero 0, then calls PlayGame as if Play were pressed,
                // so hero selection never appears.
                bool isPlayTutorial = Data.BaseUser.Instance.InfoData.Maps[0].Star == 0 && !Data.BaseUser.Instance.TutorialData.IsSkipMap0;
                if (isPlayTutorial)
                {
                    Singleton<Gameplay.GameData>.Instance.MapId = 0;
                    Singleton<Gameplay.GameData>.Instance.level = 0;
                    List<int> listHero = new List<int>() { 0 };
                    Singleton<Gameplay.GameData>.Instance.listIdHero = listHero;
                    PlayGame(PopupCallbackType.Play);
                }
                else
                {
                    Data.Daily daily = Data.BaseUser.Instance.Daily;

                    // The value from CheckCanReceiveRollup is posted as the DailyGift badge count;
                    // a value above zero is also the trigger for the automatic check-in below.
                    int value = daily.Rollup.CheckCanReceiveRollup();
                    // Nhấp nháy button checkin
                    NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.DailyGift, value);

                    // Opens automatically only on a plain return to the map (no battle result) and
                    // only when connected; an offline show leaves isShowCheckIn true so a later
                    // show can try again.
                    if (isShowCheckIn == true && value > 0 && data == null)
                    {
                        if(SingletonMonoBehaviour<GlobalFunctionMonoBehaviour>.Instance.IsConnect == true)
                        {
                            isShowCheckIn = false;
                            // Cancelling first keeps repeated shows from stacking several delayed
                            // opens of the check-in screen.
                            CancelInvoke("IOpenSceneDailyGift");
                            Invoke("IOpenSceneDailyGift", 0.5f);
                        }                        
                    }
                }
            }          

            // With a battle result present the menu music call gets an extra true argument;
            // otherwise the one-argument form is used.
            if (data != null)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayMusicMenu(0, true);
            }
            else
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayMusicMenu(0);
            }

            if(SingletonMonoBehaviour<LockScene>.Instance.OpenAchievements == true)
            {
                SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.Achievements.FlushAchievements();
            }

            // Kept last because SetMapUI clears `data`, which the steps above still need.
            SetMapUI();
            
        }

        /// <summary>
        /// Called only through Invoke by its string name, so a rename must also change the literals
        /// in OnShow.
        /// </summary>
        void IOpenSceneDailyGift()
        {
            SSSceneManager.Instance.AddScreen(SceneName.RollupScene, null);
        }

        /// <summary>
        /// Recomputes every world map badge count and the visibility of the sale-bundle buttons,
        /// posting each count through NotificationCenter.
        /// </summary>
        void UpdateBadge()
        {
            // Progress
            int count = 0;
             List<Quest.BaseQuest> listQuestData = SingletonMonoBehaviour<Quest.QuestManager>.Instance.GetQuests();
            Data.Daily data = Data.BaseUser.Instance.Daily;

            // The loop stops at the first completed but unclaimed quest, so the quest badge is
            // only ever 0 or 1.
            foreach (var value in listQuestData)
            {
                if(value.IsComplete == true && value.IsReceive == false)
                {
                    count++;
                    break;
                }
            }

            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.Quest, count);

            //HeroRoom
            count = 0;
            if(Data.BaseUser.Instance.InfoData.Heros != null)
            {
                // The hero room badge is the sum of UpdatePointSkill over all saved heroes; with
                // no hero list it stays 0.
                foreach (var value in Data.BaseUser.Instance.InfoData.Heros)
                {
                    count += value.UpdatePointSkill();
                }
            }

            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.HeroRoom, count);

            //Upgrade
            count = Data.BaseUser.Instance.InfoData.CheckCanUpgrade();
            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.Upgrade, count);

            //Facebook
            FBItemData index0 = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.FBItemData>(Data.LocalDataType.Facebook, 2);

            FBItemData index1 = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.FBItemData>(Data.LocalDataType.Facebook, 1);

            FBItemData index2 = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.FBItemData>(Data.LocalDataType.Facebook, 0);

            FBItemData index3 = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.FBItemData>(Data.LocalDataType.Facebook, 3);

            count = Data.BaseUser.Instance.GetCountNotifyFacebook(index0 != null ? index0.Quantity : 0, index1 != null ? index1.Quantity : 0, index2 != null ? index2.Quantity : 0,
                index3 != null ? index3.Quantity : 0);
            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.Facebook, count);

            // #salebundle
            Data.ShopData shopData = Data.BaseUser.Instance.ShopData;
            LocalData.SaleBundleItemData saleBundle0 = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.SaleBundleItemData>(Data.LocalDataType.ShopSaleBundle, 0);
            int countSale = shopData.CheckOpenSalebundle(saleBundle0) ? 1 : 0;
            saleBundle0Btn.SetActive(countSale > 0);

            LocalData.SaleBundleItemData saleBundle1 = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.SaleBundleItemData>(Data.LocalDataType.ShopSaleBundle, 1);
            countSale = shopData.CheckOpenSalebundle(saleBundle1) ? 1 : 0;
            saleBundle1Btn.SetActive(countSale > 0);


            // #salebundle_champion
            countSale = shopData.CheckOpenSalebundleChampion() ? 1 : 0;
            SalebundleChampionBtn.SetActive(countSale > 0);

            // When the champion sale is open and no end time is stored yet, the end time is set to
            // now plus the configured duration and saved; with TimeSecondsUTC 1000 and a duration
            // of 300 the stored value becomes 1300.
            if(countSale > 0)
            {
                // Set time
                if(shopData.TimeRemainSalebundleChampion <= 0)
                {
                    shopData.SetTimeRemainSalebundleChampion(Singleton<TimeManager>.Instance.TimeSecondsUTC + Singleton<BaseData>.Instance.config.SalebundleChampionTimeRemain);
                    shopData.SaveData();
                }

                SalebundleChampionBtn.GetComponent<WorldMapChampionPackageButtonUI>().UpdateTimeRemainUI(shopData.TimeRemainSalebundleChampion);
            }

            // Tournament
            TournamentData tournamentData = Singleton<TournamentService>.Instance.Data;
            int mapIndex = Singleton<BaseData>.Instance.config.TournamentRequireOpenMap;
            count = tournamentData.CanReceive ? 1 : 0;
            if (!tournamentData.IsFirstOpen && BaseUser.Instance.InfoData.Maps[mapIndex].Star > 0)
            {
                count++;
            }
            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.TournamentReward, count);  
            // The reward-video badge and the ads item are refreshed through the same method used
            // after each ad.
            UpdateBadgeRewardVideo();            

        }

        #region Member functions
        /// <summary>
        /// Every tween uses From(), so items jump to a point off screen and slide back to their
        /// placed position over 0.5 s.
        /// </summary>
        void Init()
        {
            foreach (GameObject item in listMoveLeft)
            {
                // With Screen.width 1080 the integer half is 540, so left items start at local x
                // -640; the other three loops mirror this for right, top and bottom.
                item.transform.DOLocalMoveX(-Screen.width / 2 - 100, 0.5f).From();
            }

            foreach (GameObject item in listMoveRight)
            {
                item.transform.DOLocalMoveX(Screen.width / 2 + 100, 0.5f).From();
            }

            foreach (GameObject item in listMoveTop)
            {
                item.transform.DOLocalMoveY(Screen.height / 2 + 100, 0.5f).From();
            }

            foreach (GameObject item in listMoveBot)
            {
                item.transform.DOLocalMoveY(-Screen.height / 2 - 100, 0.5f).From();
            }
        }

        /// <summary>
        /// A map opens only if it exists in save data and its id is below LockScene.LimitNumberMap;
        /// with a limit of 10, id 9 opens and id 10 shows the notice.
        /// </summary>
        void SelectMap(int id, PlayType playType)
        {
            if (Data.BaseUser.Instance.InfoData.Maps.Count > id && SingletonMonoBehaviour<LockScene>.Instance.LimitNumberMap > id)
            {
                Singleton<Gameplay.GameData>.Instance.MapId = id;
                RewardGamePlayData data = new RewardGamePlayData();
                data.idMap = id;
                data.playType = playType;
                // Hero selection reports back through PlayGame, which launches the battle only
                // when the callback type is Play.
                data.callback = PlayGame;
                SSSceneManager.Instance.AddScreen(SceneName.SelectHeroScene, data); // Nhấn vào từng mảnh đất
            }
            else
            {
                GlobalFunction.ShowNotifyRequirePopup("We are developing new contents. Please wait for new updates!");
            }
        }

        /// <summary>
        /// Only a Play callback acts: it shows the hero loading bar or the generic loader, switches
        /// to the gameplay scene, then logs each chosen hero that has local data and the map start.
        /// </summary>
        void PlayGame(PopupCallbackType type)
        {
            if (type == PopupCallbackType.Play)
            {
                if (SingletonMonoBehaviour<LockScene>.Instance.OpenLoadingHero)
                    SingletonMonoBehaviour<LoadingBar>.Instance.ShowLoadingGamePlay(3f, 10f);
                else
                    SSSceneManager.Instance.ShowLoading();

                Singleton<Gameplay.GameData>.Instance.MaxNumberItem = 1000;
                SSSceneManager.Instance.Screen(SceneName.Gameplay); // Sau Khi Nhấn Play
                List<int> listHero = Singleton<Gameplay.GameData>.Instance.listIdHero;
                foreach (var value in listHero)
                {
                    LocalData.BaseHeroData heroData = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.BaseHeroData>(Data.LocalDataType.Hero, value);
                    if (heroData != null)
                        SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.Analytics.SelectHero(value, heroData.MyName);
                }

                TDAnalytics tdAn = SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.Analytics;
                // Difficulty is logged as "hard" for any level above 0 and "normal" for level 0.
                tdAn.StartMap(Singleton<Gameplay.GameData>.Instance.MapId, Singleton<Gameplay.GameData>.Instance.level > 0 ? "hard" : "normal");
                tdAn.LogEvent("campaign_play");
            }
        }

        /// <summary>
        /// Replaces the result's callback so that when the victory effect on the cleared map's
        /// button ends, PlayAnimNewMap shows the newly reachable maps; the button is looked up with
        /// idMap as the list index.
        /// </summary>
        void PlayAnimCompleteMap(RewardGamePlayData data)
        {
            if (data != null)
            {
                data.callback = PlayAnimNewMap;

                listBtnMap[data.idMap].ShowEffect(data);
            }
        }
        /// <summary>
        /// idMapCurrent is the index of the last map with stars, or -1 if none has any.
        /// </summary>
        void PlayAnimNewMap(PopupCallbackType type)
        {
            int idMapCurrent = Data.BaseUser.Instance.InfoData.Maps.FindLastIndex((x) =>
            {
                return x.Star > 0;
            });
            // Picks unstarred maps whose requirement is at or below that index; with maps 0 to 2
            // starred, a map requiring 2 plays its new effect, while one requiring 4 does not.
            List<MapItem> listMapDoAnim = Data.BaseUser.Instance.InfoData.Maps.FindAll((x) =>
            {
                return x.RequireMapId <= idMapCurrent && (x.Star <= 0);
            });
            for (int i = 0; i < listMapDoAnim.Count; i++)
            {
                // Uses each map's Id as the button index and skips ids with no matching button.
                if (listMapDoAnim[i].Star <= 0 && listMapDoAnim[i].Id < listBtnMap.Count)
                {
                    listBtnMap[listMapDoAnim[i].Id].ShowEffectNew();
                }
            }
        }

        void SetMapUI()
        {
            // Buttons are collected once; their order under btnMapContents fixes the ids assigned
            // below.
            if (listBtnMap == null || listBtnMap.Count == 0)
            {
                listBtnMap = new List<ButtonMapUI>();
                btnMapContents.GetComponentsInChildren<ButtonMapUI>(listBtnMap);//Lấy Tất Cả Mảng Đất
            }

            // On victory the buttons keep their earlier binding and only the completion effect
            // runs; the result is cleared either way so the next show takes the rebinding branch.
            if (data != null && data.isVictory == true)   //Chiến Thắng
            {
                dataTemp = data;
                PlayAnimCompleteMap(dataTemp);
                data = null;
            }
            else
            {
                data = null;
                int idMapCurrent = Data.BaseUser.Instance.InfoData.Maps.FindLastIndex((x) => { 
                    return x.Star > 0;
                });
                
                // Each button gets its index as id and is bound to the map at that index together
                // with idMapCurrent; buttons past the saved map count are hidden.
                for (int i = 0; i < listBtnMap.Count; i++)
                {
                    listBtnMap[i].id = i;
                    if (Data.BaseUser.Instance.InfoData.Maps.Count > i)
                    {
                        listBtnMap[i].SetData(Data.BaseUser.Instance.InfoData.Maps[i], idMapCurrent);
                    }
                    else
                    {
                        listBtnMap[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        #endregion

        #region Member functions
        /// <summary>
        /// Reads the clicked button from the EventSystem's current selection; the open sound plays
        /// even when that object has no ButtonMapUI.
        /// </summary>
        public void OnClickBtnMap()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.POPUP_OPEN);
            ButtonMapUI btnMap = EventSystem.current.currentSelectedGameObject.GetComponent<ButtonMapUI>();

            if (btnMap != null)
            {
                SelectMap(btnMap.id, btnMap.playType);
            }
        }

        /// <summary>
        /// The settings screen reports its outcome back through HandleReloadWorldmap.
        /// </summary>
        public void OnClickBtnSetting()
        {
            WorldMapSettingData data = new WorldMapSettingData();
            data.Callback = HandleReloadWorldmap;
            SSSceneManager.Instance.AddScreen(SceneName.WorldMapSettingScene, data);
        }

        /// <summary>
        /// GoToMainMenu switches to the main menu and ReloadWorldMap rebuilds this screen; any
        /// other callback type is ignored.
        /// </summary>
        void HandleReloadWorldmap(Gameplay.PopupCallbackType type)
        {
            if (type == Gameplay.PopupCallbackType.GoToMainMenu)
            {
                SSSceneManager.Instance.Screen(SceneName.MainMenu);
            }
            else if (type == Gameplay.PopupCallbackType.ReloadWorldMap)
            {
                ReloadWorldMap();
            }
            
        }

        public void OnClickBtnShopScene()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenShop)
            {
                GlobalFunction.GoToShop();
            }
        }
        /// <summary>
        /// AddScreen gets two callbacks: the first resets TimeManager's counter and the second
        /// records the elapsed seconds as a HeroScene session; the encyclopedia, quest and upgrade
        /// handlers below follow the same pattern.
        /// </summary>
        public void OnClickBtnHeroScene()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenHeroRoom)
            {
                Data.AnalyticsData analytics = Data.BaseUser.Instance.AnalyticData;
                SSSceneManager.Instance.AddScreen("HeroScene", null, (SSController result1) =>
                {

                    Singleton<TimeManager>.Instance.SetTimeCountCurrent();
                }, (SSController result2) =>
                {
                    analytics.SetSession(1, Singleton<TimeManager>.Instance.GetTimeCoutSeconds(), AnalyticsData.SessionType.HeroScene);
                });
            }
        }

        public void OnClickBtnEncyclopediaScene()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenEncyclopedia)
            {
                Data.AnalyticsData analytics = Data.BaseUser.Instance.AnalyticData;
                SSSceneManager.Instance.AddScreen("EncyclopediaScene", null, (SSController result1) =>
                {
                    Singleton<TimeManager>.Instance.SetTimeCountCurrent();
                }, (SSController result2) =>
                {
                    analytics.SetSession(1, Singleton<TimeManager>.Instance.GetTimeCoutSeconds(), AnalyticsData.SessionType.EncyclopediaScene);
                });
            }
        }

        public void OnClickBtnQuestScene()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenQuest)
            {
                Data.AnalyticsData analytics = Data.BaseUser.Instance.AnalyticData;
                SSSceneManager.Instance.AddScreen("QuestScene", null, (SSController result1) =>
                {

                    Singleton<TimeManager>.Instance.SetTimeCountCurrent();
                }, (SSController result2) =>
                {
                    analytics.SetSession(1, Singleton<TimeManager>.Instance.GetTimeCoutSeconds(), AnalyticsData.SessionType.QuestScene);
                });
            }
        }

        public void OnClickBtnUpgradeScene()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenUpgrade)
            {
                Data.AnalyticsData analytics = Data.BaseUser.Instance.AnalyticData;
                SSSceneManager.Instance.AddScreen("UpgradeScene", null, (SSController result1) =>
                {

                    Singleton<TimeManager>.Instance.SetTimeCountCurrent();
                }, (SSController result2) =>
                {
                    analytics.SetSession(1,Singleton<TimeManager>.Instance.GetTimeCoutSeconds(), AnalyticsData.SessionType.UpgradeScene);
                });
            }
        }

        public void OnClickBtnFacebookScene()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenFacebook)
            {
                SSSceneManager.Instance.AddScreen(SceneName.FacebookScene);
            }
        }

        public void OnClickBtnRollup()
        {
            if (SingletonMonoBehaviour<LockScene>.Instance.OpenDailyGift)
            {
                SSSceneManager.Instance.PopUp(SceneName.RollupScene, null);
            }
        }

        /// <summary>
        /// Entry needs stars on the configured map, then: a playable tournament opens its screen,
        /// response None asks for a connection, ShouldUpdate offers the store link on confirm, and
        /// any other code shows a generic error.
        /// </summary>
        public void OnClickBtnTournament()
        {
            int mapIndex = Singleton<BaseData>.Instance.config.TournamentRequireOpenMap;

            if (BaseUser.Instance.InfoData.Maps[mapIndex].Star > 0)
            {
                if (Singleton<DataService>.Instance.CheckCanPlayTournament())
                {
                    SSSceneManager.Instance.AddScreen(SceneName.TournamentScene);
                }
                else if (Singleton<DataService>.Instance.TournamentVerifyResponseCode == DataService.VerifyResponseCode.None)
                {
                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/connect_internet"));
                }
                else if (Singleton<DataService>.Instance.TournamentVerifyResponseCode == DataService.VerifyResponseCode.ShouldUpdate)
                {
                    GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("social/require_update_client"), (resultUpdateNewVersion) =>
                    {
                        if (resultUpdateNewVersion)
                        {
                            Application.OpenURL(SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.STORE_LINK);
                        }
                    });
                }
                else
                {
                    GlobalFunction.ShowNotifyError();
                }
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/require_pass_map"));
            }
        }
        
        /// <summary>
        /// Ids 0 and 1 open their own sale-bundle entry, and a missing entry does nothing; the
        /// other branch ignores the id and opens whichever limited bundle GetOpenSaleBundlLimited
        /// picks.
        /// </summary>
        public void OnClickBtnSalebundle(int id)
        {
            // IAP
            if(id == 0 || id == 1)
            {
                LocalData.SaleBundleItemData saleBundleItemData = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.SaleBundleItemData>(Data.LocalDataType.ShopSaleBundle, id);
                if(saleBundleItemData == null)
                {
                    return;
                }
                SSSceneManager.Instance.AddScreen(SceneName.ShopSalebundleScene, saleBundleItemData);
            }
            // SaleBundle quad stones
            else if (id == 3 || id >= 4 || id == 5 || id == 2
            )
            {
                SalebundleType openSaleBundlId = GetOpenSaleBundlLimited();                
                LocalData.SaleBundleItemData saleBundle = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.SaleBundleItemData>(Data.LocalDataType.ShopSaleBundle, (int)openSaleBundlId);
                // The screen depends on the picked type; None matches no branch, so nothing opens.
                if (openSaleBundlId == SalebundleType.GemLimited)
                {
                    SSSceneManager.Instance.AddScreen(SceneName.ShopSalebundleNotHeroScene, saleBundle);
                }
                else if (openSaleBundlId == SalebundleType.WukongLimited || openSaleBundlId == SalebundleType.ZelosLimited)
                {
                    SSSceneManager.Instance.AddScreen(SceneName.ShopSalebundleScene, saleBundle);
                }
                else if(openSaleBundlId == SalebundleType.WukongZelosLimited)
                {
                    SSSceneManager.Instance.AddScreen(SceneName.ShopSalebundleMultiHeroScene, saleBundle);
                }
                
            }
        }

        // Get id saleBundle type limited
        SalebundleType GetOpenSaleBundlLimited()
        {
            // Tries the limited bundles in a fixed priority order (WukongZelosLimited,
            // WukongLimited, ZelosLimited, GemLimited) and returns the first that
            // CheckOpenSaleBundleLimited accepts, or None.
            ShopData shopData = Data.BaseUser.Instance.ShopData;
            bool checkOpenSale = true;
            SalebundleType result = SalebundleType.WukongZelosLimited;
            checkOpenSale = CheckOpenSaleBundleLimited((int)result);
            if(checkOpenSale == true)
            {
                return result;
            }

            result = SalebundleType.WukongLimited;
            checkOpenSale = CheckOpenSaleBundleLimited((int)result);
            if(checkOpenSale == true)
            {
                return result;
            }

            result = SalebundleType.ZelosLimited;
            checkOpenSale = CheckOpenSaleBundleLimited((int)result);
            if(checkOpenSale == true)
            {
                return result;
            }

            result = SalebundleType.GemLimited;            
            checkOpenSale = CheckOpenSaleBundleLimited((int)result);            
            if(checkOpenSale == true)
            {                
                return result;
            }


            return SalebundleType.None;
        }

        /// <summary>
        /// Open only when the entry exists, the player has none of its heroes unlocked, and the
        /// champion sale check on ShopData passes.
        /// </summary>
        bool CheckOpenSaleBundleLimited(int saleId)
        {
            SaleBundleItemData saleData = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.SaleBundleItemData>(Data.LocalDataType.ShopSaleBundle, saleId);
            if(saleData == null)
            {
                return false;
            }
            
            bool checkOpenSale = true;

            if(saleData != null)
            {
                checkOpenSale = !CheckExistsHero(saleData.GetHeros());
                if(checkOpenSale == true)
                {
                    checkOpenSale = Data.BaseUser.Instance.ShopData.CheckOpenSalebundleChampion();
                }
            }

            return checkOpenSale;
        }

        /// <summary>
        /// True when any Hero-type item in the list is already unlocked; other item types are
        /// ignored, and a null or hero-free list gives false, which the caller reads as no blocking
        /// hero.
        /// </summary>
        bool CheckExistsHero(List<LocalData.ShopItemData> heros)
        {
            if(heros == null)
            {
                return false;
            }
            int countRemain = 0;
            Data.Info info = Data.BaseUser.Instance.InfoData;
            for (int i = 0; i < heros.Count; i++)
            {
                if (heros[i].ItemType == ItemType.Hero && info.CheckUnlockHero(heros[i].Id) == true)
                {
                    countRemain++;
                }
            }

            return countRemain > 0;
        }

        /// <summary>
        /// A pending reward is claimed at once without an ad; otherwise an ad is shown only if a
        /// daily view remains and the manager can show ads, and in any other case nothing happens.
        /// </summary>
        public void OnClickBtnRewardVideo()
        {
            AdsRewardVideoData rewardVideoData = SingletonMonoBehaviour<AdsManager>.Instance.Data.RewardVideo;
            DailyAds dailyAds = Data.BaseUser.Instance.Daily.Ads;
            AdsManager adManager = SingletonMonoBehaviour<Ads.AdsManager>.Instance;
            if (rewardVideoData.IsCanReceive)
            {
                UpdateReceivedData();
            }
            else if (dailyAds.IsCanReward && adManager.CheckCanShowAds())
            {
                adManager.ShowAds(HandleRewardVideo);
            }
        }

        public void OnClickBtnRune()
        {
            SSSceneManager.Instance.AddScreen(SceneName.RuneScene, null);
        }

        /// <summary>
        /// Refreshes user data, then reruns OnSet with no payload and the whole OnShow flow,
        /// including the tutorial check and button binding.
        /// </summary>
        void ReloadWorldMap()
        {
            Data.BaseUser.Instance.RefreshData();
            OnSet(null);
            OnShow();
        }

        #endregion

        #region Reward Video

        /// <summary>
        /// The reward is granted only when the pending type is not None and maps to a local entry
        /// whose own RewardType matches it.
        /// </summary>
        void UpdateReceivedData()
        {
            AdsRewardVideoData rewardData = SingletonMonoBehaviour<AdsManager>.Instance.Data.RewardVideo;
            LocalData.RewardVideoType rewardType = rewardData.ReceiveType;

            RewardVideoData rewardVideoData = null;
            if (rewardType != LocalData.RewardVideoType.None)
            {
                rewardVideoData = Singleton<BaseData>.Instance.GetLocalData<RewardVideoData>(LocalDataType.AdsRewardVideo, (int)rewardType);
            }

            if (rewardVideoData != null && rewardVideoData.RewardType == rewardType)
            {
                Data.Info dataInfo = Data.BaseUser.Instance.InfoData;
                // Nhận thưởng
                rewardData.SetCanReceive(false, -1);

                // The pending flag is turned off before the gift is added and saved, so it is
                // already cleared when the gift popup appears; the popup's close callback
                // refreshes the badge.
                dataInfo.AddData(rewardVideoData.GetGift(), true);

                SingletonMonoBehaviour<AdsManager>.Instance.Data.SaveData();

                GlobalFunction.ShowGiftPopup(rewardVideoData, null, () => 
                {
                    UpdateBadgeRewardVideo();
                });
            }
            else
            {
                // Hack
                rewardData.SetCanReceive(false, -1);
                // On a type mismatch the pending flag is still cleared and saved, no gift is
                // given, and the error is logged with the type.
                SingletonMonoBehaviour<AdsManager>.Instance.Data.SaveData();
                UpdateBadgeRewardVideo();
                Log.Error("[Ads] Receive type error: " + rewardType);
            }
        }

        /// <summary>
        /// A failed or skipped ad changes nothing; on success the data and badge are updated at
        /// once and the reward is claimed 0.3 s later through a string-named Invoke.
        /// </summary>
        void HandleRewardVideo(bool isSuccess)
        {
            if (isSuccess)
            {
                UpdateRewardVideoData();
                UpdateRewardVideoUI();

                Invoke("IUpdateReceivedData", 0.3f);

            }
        }

        void IUpdateReceivedData()
        {
            UpdateReceivedData();
        }

        /// <summary>
        /// Marks the reward pending with type 0, which is the same local entry the ads item
        /// displays, uses up one daily view, and saves both stores.
        /// </summary>
        void UpdateRewardVideoData()
        {
            AdsRewardVideoData videoData = SingletonMonoBehaviour<AdsManager>.Instance.Data.RewardVideo;
            videoData.SetCanReceive(true, 0);

            DailyAds dailyAdsData = Data.BaseUser.Instance.Daily.Ads;
            dailyAdsData.NumberRewardVideo--;
            SingletonMonoBehaviour<AdsManager>.Instance.Data.SaveData();
            Data.BaseUser.Instance.Daily.SaveData();
        }

        void UpdateRewardVideoUI()
        {
            UpdateBadgeRewardVideo();
        }

        /// <summary>
        /// The badge is 1 when a reward is pending or another ad can be watched today; the ads item
        /// shows entry 0's gift and hides when the badge is 0.
        /// </summary>
        void UpdateBadgeRewardVideo()
        {
            int maxNumberReward = Singleton<BaseData>.Instance.config.RewardMaxNumberVideoReward;
            AdsRewardVideoData videoData = SingletonMonoBehaviour<AdsManager>.Instance.Data.RewardVideo;
            DailyAds dailyAdsData = Data.BaseUser.Instance.Daily.Ads;
            AdsManager adManager = SingletonMonoBehaviour<Ads.AdsManager>.Instance;
            int badgeValue = (videoData.IsCanReceive || (dailyAdsData.IsCanReward && adManager.CheckCanShowAds())) ? 1 : 0;
            NotificationCenter.DefaultCenter.PostNotificationBadge(BadgeType.AdsRewardVideo, badgeValue);

            LocalData.RewardVideoData first = Singleton<BaseData>.Instance.GetLocalData<RewardVideoData>(LocalDataType.AdsRewardVideo, 0);
            adsItem.SetData(first.GetGift());
            adsItem.gameObject.SetActive(badgeValue > 0);
        }

        #endregion
        /// <summary>
        /// The first tap starts a one-second timer and every tap, including the first, is counted.
        /// </summary>
        public void OnClickCheatBtn()
        {
            if (clickCheatCount == 0)
            {
                CancelInvoke("IHandleCheatClick");
                Invoke("IHandleCheatClick", 1f);
            }
            clickCheatCount++;
        }

        /// <summary>
        /// Ten or more taps within that second turn on test mode, FPS and log display, add the FPS
        /// component if it is missing and enable the root scene's log view; fewer taps reset the
        /// count.
        /// </summary>
        void IHandleCheatClick()
        {
            if (clickCheatCount >= 10)
            {
                SingletonMonoBehaviour<LockScene>.Instance.IsTest = true;
                SingletonMonoBehaviour<LockScene>.Instance.ShowFPS = true;
                SingletonMonoBehaviour<LockScene>.Instance.ShowLog = true;
                if (SingletonMonoBehaviour<LockScene>.Instance.GetComponent<FPS>() == null)
                {
                    SingletonMonoBehaviour<LockScene>.Instance.gameObject.AddComponent<FPS>();
                }
                Log.IsTest = true;
                RootScene root = SSSceneManager.Instance as RootScene;
                if (root != null)
                {
                    root.LogGo.enabled = true;
                }
            }
            else
            {
                clickCheatCount = 0;
            }
        }

        /// <summary>
        /// Runs on each show; the tournament-open event is logged once, because the first-open flag
        /// is set and saved when it fires.
        /// </summary>
        void GA()
        {
            AnalyticsData analyticsData = Data.BaseUser.Instance.AnalyticData;
            TDAnalytics analytics = SingletonMonoBehaviour<SocialManager>.Instance.Analytics;
            if (analyticsData.CheckTournamentFirstOpen())
            {
                analyticsData.SetTournamentFirstOpen();
                analyticsData.SaveData();
                analytics.LogEvent("tournament_open");
            }

            // A level-time event is logged only when the won map id is above the recorded one;
            // with 3 recorded, winning map 4 logs "time_play_level4" and records 4, while
            // replaying map 2 logs nothing.
            if (data != null && data.isVictory == true && data.idMap > analyticsData.GetNumberMapCurrent())
            {
                analytics.LogEvent("time_play_level" + data.idMap, "time", analyticsData.GetTimeOnlineGame());
                analyticsData.SetNumberMapCurrent(data.idMap);
                analyticsData.SaveData();
            }
        }

        /// <summary>
        /// Shares the first-open check with GA, so whichever runs first logs it, then adds the
        /// hours played since the last call to the saved online time.
        /// </summary>
        void GATournament()
        {
            AnalyticsData analyticsData = Data.BaseUser.Instance.AnalyticData;
            TDAnalytics analytics = SingletonMonoBehaviour<SocialManager>.Instance.Analytics;
            if (analyticsData.CheckTournamentFirstOpen())
            {
                analyticsData.SetTournamentFirstOpen();
                analyticsData.SaveData();
                analytics.LogEvent("tournament_open");
            }

            // Time.time counts seconds since start-up; at 5400 s the current value is 1.5 h, and
            // with timeGame at 0.5 the call adds 1.0 h.
            Data.BaseUser.Instance.AnalyticData.AddTimeOnlineGame(Time.time / 3600.0f - timeGame);
            timeGame = Time.time / 3600.0f;
            Data.BaseUser.Instance.AnalyticData.SaveData();
        }
    }
}
