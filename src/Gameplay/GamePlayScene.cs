/*
 * Runs the gameplay scene's lifecycle and gathers per-session analytics. OnSet copies the launch
 * parameters from GamePlayData into the GameData singleton and then starts play through the
 * controller. OnEnable subscribes to item-use and tower-built events and OnDisable removes the
 * same handlers; the handlers record usage in the cached AnalyticsData. OnHide calls GA, which
 * reports click counters and recorded sessions and then clears the sessions. Test mode, read from
 * LockScene on each enable, adds debug keys and a third speed step.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Data;
using System.Collections.Generic;
using SocialTD2;
using Gameplay;
using TowerType = MainMenuController.TowerType;


namespace Gameplay
{
    /// <summary>
    /// Launch parameters passed to the scene through OnSet; ListIdHero is handed to GameData by
    /// reference, so later changes to this list show up there too.
    /// </summary>
    public class GamePlayData
    {
        public int MapId;
        public int Level;
        public int MaxNumberItem;
        public PlayType PlayType;
        public List<int> ListIdHero = new List<int>();
    }

    public class GamePlayScene : SSController
    {
        public GamePlayScene()
        {

        }

        private int clickBtnSpeed = 0;
        private int clickBtnPause = 0;

        public UIManager managerUI;
        public GameController controler;

        private Data.AnalyticsData dataGA;

        private bool isTest;

        public override void Awake()
        {
            base.Awake();
            this.dataGA = BaseUser.Instance.AnalyticData;
        }

        /// <summary>
        /// Data of any other type is ignored, yet play still starts with whatever GameData already
        /// held.
        /// </summary>
        public override void OnSet(object data)
        {
            base.OnSet(data);
            if (data is GamePlayData)
            {
                GamePlayData gameData = data as GamePlayData;
                Singleton<GameData>.Instance.MapId = gameData.MapId;
                Singleton<GameData>.Instance.listIdHero = gameData.ListIdHero;
                Singleton<GameData>.Instance.level = gameData.Level;
                Singleton<GameData>.Instance.playType = gameData.PlayType;
                Singleton<GameData>.Instance.MaxNumberItem = gameData.MaxNumberItem;
            }

            SSSceneManager.Instance.SetTagCameraMainTutorial(false);
            controler.PlayGame();
        }

        public override void OnShow()
        {
            base.OnShow();
            // The click counters are reset here each time the scene is shown, not by GA.
            this.clickBtnPause = this.clickBtnSpeed = 0;
        }

        public override void OnEnable()
        {
            base.OnEnable();
            this.isTest = LockScene.Instance.IsTest;

            EventManager.UseItem += HandleUseItem;

            EventManager.NewTowerBuilt += HandleNewTowerBuilt;
        }

        public override void OnHide()
        {
            base.OnHide();
            this.GA();
        }

        public override void OnDisable()
        {
            base.OnDisable();

            EventManager.UseItem -= HandleUseItem;
            EventManager.NewTowerBuilt -= HandleNewTowerBuilt;

            SSSceneManager.Instance.SetTagCameraMainTutorial(true);

            CameraController.Instance.cameraState = CameraController.CAMERA_STATE.NONE;
        }

        /// <summary>
        /// Test-mode keys: V and Escape call UpdateUI(true) and L calls UpdateUI(false). Escape and
        /// C use GetKey rather than GetKeyDown, so they repeat on every frame the key is held, and
        /// C adds 500 gold each frame.
        /// </summary>
        private void Update()
        {
            if (isTest)
            {
                if (Input.GetKeyDown(KeyCode.V))
                {
                    controler.UpdateUI(true);
                }
                if (Input.GetKeyDown(KeyCode.L))
                {
                    controler.UpdateUI(false);
                }

                if (Input.GetKey(KeyCode.Escape))
                {
                    controler.UpdateUI(true);
                }

                if (Input.GetKey(KeyCode.C))
                {
                    GameData.Instance.Gold += 500;
                }
            }
        }

        /// <summary>
        /// Maps the tower's runtime type to a TowerType, using Archer for any type not listed; the
        /// branch is passed only from level 3 upward, and -1 below that.
        /// </summary>
        private void HandleNewTowerBuilt(Unit.BaseTower tower)
        {
            TowerType tw = TowerType.Archer;
            if (tower is Unit.BarrackTower)
            {
                tw = TowerType.Barrack;
            }
            else if (tower is Unit.MageTower)
            {
                tw = TowerType.Mage;
            }
            else if (tower is Unit.GolemTower)
            {
                tw = TowerType.Golem;
            }
            this.dataGA.SetSession(1, 0, tw, tower.level >= 3 ? tower.branch : -1);
        }

        /// <summary>
        /// id is a PowerType value and quantity the quantity used.
        /// </summary>
        private void HandleUseItem(int id, int quantity)
        {
            PowerType power = (PowerType)id;
            this.dataGA.SetSession(quantity, 0, power);
        }

        /// <summary>
        /// Counts the click and opens the pause popup with the controller's quit handler as its
        /// callback. The first callback given to PopUp sets the camera to LOCK and the second sets
        /// it to FREE.
        /// </summary>
        public void OnClickPause()
        {
            this.clickBtnPause++;
            PausePopupData pausePopupData = new PausePopupData();
            pausePopupData.callback = controler.OnQuitGame;
            SSSceneManager.Instance.PopUp(Constant.SceneName.PausePopupScene, pausePopupData, result =>
            {
                CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
            }, res =>
            {
                CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
            });
        }

        public void OnClickBtnSpeed()
        {
            this.clickBtnSpeed++;
            SpeedUpButton();
        }

        /// <summary>
        /// Cycles the game speed. Outside test mode it toggles between 1 and 2; in test mode it
        /// steps 1, 2, 3 and back to 1, with Math.Min capping the step at 3. A time scale of 0
        /// resets to 1 in both modes. In the test branch the label is read from Time.timeScale
        /// after SetTimeScale has run.
        /// </summary>
        private void SpeedUpButton()
        {
            if (!isTest)
            {
                if (Time.timeScale >= 2.0f || Time.timeScale == 0)
                {
                    controler.SetTimeScale(1);
                    managerUI.UpdateUISpeedUp(1);
                }
                else
                {
                    controler.SetTimeScale(2.0f);
                    managerUI.UpdateUISpeedUp(2);
                }
            }
            else if (Time.timeScale >= 3.0f || Time.timeScale == 0)
            {
                controler.SetTimeScale(1);
                managerUI.UpdateUISpeedUp(1);
            }
            else
            {
                controler.SetTimeScale(Math.Min(Time.timeScale + 1, 3));
                managerUI.UpdateUISpeedUp((int)Time.timeScale);
            }
        }

        /// <summary>
        /// On resume, the pause popup opens unless the time scale is already 0, one of the listed
        /// popups is in a scene stack, or loading is showing. When loading is showing, the time
        /// scale is set back to 1 instead.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            Log.Info("Pause game: " + pauseStatus);
            if (pauseStatus)
            {
            }
            else
            {
                bool isLoadingShow = SSSceneManager.Instance.IsShowLoading();
                // Check loading scene is open
                if (Time.timeScale != 0 && !SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.PausePopupScene) && !SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.RewardPopupScene)
                    && !SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.FeedbackBetaScene) && !SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.TournamentResultScene)
                    && !isLoadingShow)
                {
                    OnClickPause();
                }
                else if (isLoadingShow)
                {
                    Time.timeScale = 1;
                }
            }
        }

        /// <summary>
        /// Sends each click counter only when above zero, then reports every PowerType and
        /// TowerType session whose number is positive, and finally clears both session stores; the
        /// click counters stay for OnShow to reset.
        /// </summary>
        public void GA()
        {

            if (this.clickBtnPause > 0)
            {
                SocialManager.Instance.Analytics.ClickBtnPause(this.clickBtnPause);
            }
            if (this.clickBtnSpeed > 0)
            {
                SocialManager.Instance.Analytics.ClickBtnSpeed(this.clickBtnSpeed);
            }
            foreach (PowerType power in Enum.GetValues(typeof(PowerType)))
            {
                Data.AnalyticsSessionData session = this.dataGA.GetSession(power);
                if (session != null && session.number > 0)
                {
                    string powerName = power.ToString();
                    SocialManager.Instance.Analytics.UsePowerItem((int)power, powerName, session.number);
                }
            }
            foreach (TowerType tower in Enum.GetValues(typeof(TowerType)))
            {
                Data.AnalyticsSessionData session = this.dataGA.GetSession(tower);
                if (session != null && session.number > 0)
                {
                    string towerName = tower.ToString();
                    SocialManager.Instance.Analytics.UseTower((int)tower, towerName, session.number, session.others);
                }
            }
            this.dataGA.ClearSessionPowerItem();
            this.dataGA.ClearSessionTower();
        }
    }
}
