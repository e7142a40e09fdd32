/*
 * Runs the map-0 tutorial as a chain of popups, with its progress held in count. Init starts it
 * only when map 0 has no stars and no skip is recorded. It localizes the nine step sets, starts
 * StartTutorial, and hooks the kill and tower-built events. Each dialog close opens pointer steps
 * t_data[count]. Each pointer-step close opens the next dialog, runs a coroutine or frees the
 * camera, then increments count. Wave starts and coroutines pause time and open later dialogs.
 * Gold is pinned to exact tower costs while kill rewards are tallied apart, and a skip pays out
 * start gold plus that tally.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using LocalData;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Tutorial
{
	/*/////////////////////////////
	 * MAP 0
	 * ////////////////////////////*/
	public class MapEvent0 : MapEvent
	{
		public DialogPopupData[] d_data;
		public TutorialData[] t_data;
		public GameObject tutorial;
		public Environments.Combat[] combat;
		/// <summary>
		/// The hero is placed here at the start and ordered to walk to endPoint.
		/// </summary>
		[SerializeField] private Vector3 startPoint;
		[SerializeField] private Vector3 endPoint;
		public Unit.Soldier[] royalGuards;
		/// <summary>
		/// Tutorial step index from 0 to 9. After step 8 it reaches 9, where the final dialog close
		/// restores time and frees the camera.
		/// </summary>
		private int count;
		/// <summary>
		/// Sum of enemy gold drops withheld while Gold is pinned; paid out by SkipTutorial.
		/// </summary>
		private int goldKillEnemy;
		/// <summary>
		/// Start gold captured in Init, added back when the tutorial is skipped.
		/// </summary>
		private int gold;
		/// <summary>
		/// Whether the wave start buttons have been shown again, so they are re-enabled only once.
		/// </summary>
		private bool isShowWave;

		public override void Init ()
		{
			base.Init ();
			for (int i = 0; i < royalGuards.Length; i++) 
			{
				// Each guard is initialised at its own position shifted by a fixed offset.
				royalGuards [i].Init (null, royalGuards [i].myTransform.position + new Vector3 (2.17f, -2.31f, -0.231f), 3);
			}
			// A skip is already recorded, so this unpauses the game if needed, removes the
			// tutorial object and disables this component.
			if (Data.BaseUser.Instance.TutorialData.IsSkipMap0)
			{
				if (Time.timeScale == 0f)
				{
					GlobalFunction.SetTimeScale(1f);
				}
				Destroy(tutorial);
				this.enabled = false;
			}
			else
			{
				// A map that already has stars skips the tutorial setup entirely.
				if (Data.BaseUser.Instance.InfoData.Maps[0].Star == 0)
				{
					GAStartTutorial();

					SingletonMonoBehaviour<Gameplay.UIManager>.Instance.SetHideBtnSpeedUp(false);

					goldKillEnemy = 0;
					gold = (int)Singleton<Gameplay.GameData>.Instance.StartGold;
					// Step sets 2, 4, 6 and 7 end with the same "tabagain" text. Entries beyond
					// those named here keep their own descriptions.
					for (int i = 0; i < t_data.Length; i++)
					{
						if (i == 0)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hero_select_skill");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hero_use_skill");
								}
							}
						}
						else if (i == 1)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hero_select_icon");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hero_move");
								}
							}
						}
						else if (i == 2)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_build_barrack");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_select_barrack");
								}
								else if (j == 2)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_tabagain");
								}
							}
						}
						else if (i == 3)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/barrack_select");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/barrack_select_flag");
								}
								else if (j == 2)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/barrack_move");
								}
							}
						}
						else if (i == 4)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_build_mage");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_select_mage");
								}
								else if (j == 2)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_tabagain");
								}
							}
						}
						else if (i == 5)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_see_enemy");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_tabagain_startway");
								}
							}
						}
						else if (i == 6)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_build_archer");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_select_archer");
								}
								else if (j == 2)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_tabagain");
								}
							}
						}
						else if (i == 7)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_build_golem");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_select_golem");
								}
								else if (j == 2)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/tower_tabagain");
								}
							}
						}
						else if (i == 8)
						{
							for (int j = 0; j < t_data[i].data.Count; j++)
							{
								if (j == 0)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/item_open");
								}
								else if (j == 1)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/item_select_guardian");
								}
								else if (j == 2)
								{
									t_data[i].data[j].description = GlobalFunction.GetText("tutorial/item_summon_guardian");
								}
							}
						}
					}
					count = 0;
					TutorialScene.mainGraphicRaycaster = CameraController.Instance.gr;
					// Tagged with the instance ID so OnDestroy can kill this and every later
					// tutorial coroutine in one call.
					Timing.RunCoroutine(StartTutorial(), Segment.Update, GetInstanceID().ToString());

					EventManager.UnitKillAnEnemy += EventManager_UnitKillAnEnemy;
					EventManager.NewTowerBuilt += EventManager_NewTowerBuilt;

					// StartTutorial closes the current popup after its 3 s wait, before it opens
					// the first dialog.
					SSSceneManager.Instance.PopUp("BlockPanelScene", null, null, null);
				}
			}
		}

		// Analytics
		private void GAStartTutorial()
		{
			SocialTD2.TDAnalytics Analytics = SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.Analytics;
			Analytics.LogEvent("tutorial_start");
		}

		private void GASkipTutorial()
		{
			SocialTD2.TDAnalytics Analytics = SingletonMonoBehaviour<SocialTD2.SocialManager>.Instance.Analytics;
			Analytics.LogEvent("tutorial_skip_map_0");
		}
		// End

		private void SkipTutorial()
		{
			// Pays out what the tutorial withheld, for example 200 start gold plus 35 from kills
			// sets Gold to 235.
			Singleton<Gameplay.GameData>.Instance.Gold = (ObscuredInt)(gold + goldKillEnemy);
			// Called directly to unhook handlers, kill tagged coroutines and reset the time scale
			// before the tutorial object goes away.
			OnDestroy ();
			if (tutorial != null)
			{
				Destroy(tutorial);
			}
			if (!isShowWave)
			{
				isShowWave = true;
				for (int i = 0; i < SingletonMonoBehaviour<Gameplay.StartButtonManager>.Instance.btnInUsed.Count; i++)
				{
					SingletonMonoBehaviour<Gameplay.StartButtonManager>.Instance.btnInUsed[i].gameObject.SetActive(true);
				}
			}
			GASkipTutorial();
		}

		void EventManager_UnitKillAnEnemy (Unit.BaseEnemy enemy, Unit.BaseUnit ally)
		{
			// The kill's drop is tallied and Gold is forced to 0, so the player only has the costs
			// the tutorial hands out. This stops once step 7 unhooks the handler.
			goldKillEnemy += enemy.goldDrop;
			Singleton<Gameplay.GameData>.Instance.Gold = 0;
		}

		void EventManager_NewTowerBuilt (Unit.BaseTower tower)
		{
			// Towers built while the tutorial runs cannot be sold.
			tower.unsellable = true;
		}

		void OnDestroy()
		{
			EventManager.UnitKillAnEnemy -= EventManager_UnitKillAnEnemy;
			EventManager.NewTowerBuilt -= EventManager_NewTowerBuilt;
			Timing.KillCoroutines(GetInstanceID().ToString());
			EventManager.NewWaveStarted -= HandleNewWaveStarted;
			Time.timeScale = 1f;
		}

		void HandlePopupDialogClosed (SSController ctrl)
		{
			// The dialog's skip button sets this flag on confirmation. Setting count to 9 makes
			// the switch below take the final case, which unpauses the game and frees the camera,
			// and hero 0 is raised to level 2.
			if (Data.BaseUser.Instance.TutorialData.IsSkipMap0)
			{
				SkipTutorial();
				count = 9;
				SingletonMonoBehaviour<GameController>.Instance.UpdateUI(true);
				SetUpLevelHero();
			}
			// The dialog that just closed leads to pointer steps t_data[count]; for example the
			// first dialog d_data[0] closes at count 0 and opens t_data[0].
			switch (count) {
			case 0:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [0], null, HandlePopupTutorClosed);
				break;
			case 1:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [1], null, HandlePopupTutorClosed);
				break;
			case 2:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [2], null, HandlePopupTutorClosed);
				break;
			case 3:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [3], null, HandlePopupTutorClosed);
				break;
			case 4:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [4], null, HandlePopupTutorClosed);
				break;
			case 5:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [5], null, HandlePopupTutorClosed);
				break;
			case 6:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [6], null, HandlePopupTutorClosed);
				break;
			case 7:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [7], null, HandlePopupTutorClosed);
				break;
			case 8:
				SSSceneManager.Instance.PopUp ("TutorialPointScene", t_data [8], null, HandlePopupTutorClosed);
				break;
			case 9:
				Time.timeScale = 1;
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
				break;
			}
		}

		void SetUpLevelHero()
		{
			Data.HeroItem hi = Data.BaseUser.Instance.InfoData.GetHeroItem(0);
			// Only an unlocked hero still at level 1 or below is raised; its Exp is set to the
			// amount needed for level 2 and the data saved.
			if (hi != null && hi.Unlock > 0 && hi.Level <= 1)
			{
				hi.Exp = GlobalFunction.GetExpHeroUpLevel(2);
				hi.Level = 2;
				Data.BaseUser.Instance.InfoData.SaveData();
			}
		}

		void HandlePopupTutorClosed (SSController ctrl)
		{
			// Trace: AfterUsingSkillTutorial opens d_data[1] at count 1 and t_data[1] follows.
			// Closing that opens d_data[2], and count becomes 2 so t_data[2] follows. Step 5 waits
			// for waves. Waves 1 to 3 open d_data[6] to d_data[8] at counts 6 to 8. Step 8 leads
			// to d_data[9], which closes at count 9.
			switch (count) {
			case 0:
				Timing.RunCoroutine (AfterUsingSkillTutorial (), Segment.Update, GetInstanceID ().ToString ());
				break;
			case 1:
				SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data[2], null, HandlePopupDialogClosed);
				break;
			case 2:
				SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data[3], null, HandlePopupDialogClosed);
				break;
			case 3:
				SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data[4], null, HandlePopupDialogClosed);
				break;
			case 4:
				SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data[5], null, HandlePopupDialogClosed);
				break;
			case 5:
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
				EventManager.NewWaveStarted += HandleNewWaveStarted;
				break;
			case 6:
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
				break;
			case 7:
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
				// Kill gold is no longer withheld from here on.
				EventManager.UnitKillAnEnemy -= EventManager_UnitKillAnEnemy;
				break;
			case 8:
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
				Timing.RunCoroutine (AfterSummonGuardian (), Segment.Update, GetInstanceID ().ToString ());
				break;
			}
			// Incremented after the switch, so the next dialog close sees the next step's index.
			count++;
		}

		IEnumerator<float> StartTutorial()
		{
			// Wave start buttons stay hidden until AfterUsingSkillTutorial or SkipTutorial shows
			// them again.
			for (int i = 0; i < SingletonMonoBehaviour<Gameplay.StartButtonManager>.Instance.btnInUsed.Count; i++)
			{
				SingletonMonoBehaviour<Gameplay.StartButtonManager>.Instance.btnInUsed[i].gameObject.SetActive(false);
			}
			BarrackTowerData barrackData = Data.BaseData.Instance.GetLocalData<BarrackTowerData>(Data.LocalDataType.Barrack);
			MageTowerData mageData = Data.BaseData.Instance.GetLocalData<MageTowerData>(Data.LocalDataType.Mage);
			if (barrackData != null && mageData != null)
			{
				// Gold is set to exactly one barrack plus one mage tower.
				Singleton<Gameplay.GameData>.Instance.Gold = (ObscuredInt)(barrackData.Cost + mageData.Cost);
			}
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
			// The camera is locked while hero 0 walks from startPoint to endPoint.
			Unit.BaseHero h = SingletonMonoBehaviour<HeroSpawner>.Instance.GetHeroActive(0);
			h.myTransform.position = startPoint;
			h.HandleOnSelectPosition(endPoint);
			yield return Timing.WaitForSeconds (3f);
			SSSceneManager.Instance.Close(false, null);
			SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data [0], null, HandlePopupDialogClosed);
		}

		IEnumerator<float> AfterUsingSkillTutorial()
		{
			// Stages the scripted fight: enemies die and soldiers idle with their invoked calls
			// cancelled, and 2 s later the soldiers die too.
			yield return Timing.WaitForSeconds (1.4f);
			for (int i = 0; i < combat.Length; i++) {
				combat [i].enemyAnim.SetTrigger (ConstantAnim.DIE);
				combat [i].soldierAnim.SetTrigger (ConstantAnim.IDLE);
				combat [i].CancelInvoke ();
			}
			yield return Timing.WaitForSeconds (2f);
			for (int i = 0; i < combat.Length; i++) {
				combat [i].soldierAnim.SetTrigger (ConstantAnim.DIE);
			}

			// Marked before re-enabling the buttons so a later skip does not re-enable them again.
			isShowWave = true;
			for (int i = 0; i < SingletonMonoBehaviour<Gameplay.StartButtonManager>.Instance.btnInUsed.Count; i++)
			{
				SingletonMonoBehaviour<Gameplay.StartButtonManager>.Instance.btnInUsed[i].gameObject.SetActive(true);
			}

			SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data [1], null, HandlePopupDialogClosed);

			yield return Timing.WaitForSeconds (2f);
			// The tutorial object goes 2 s after the dialog opens; SkipTutorial checks for null
			// before destroying it.
			Destroy(tutorial);
		}

		void HandleNewWaveStarted (int wave)
		{
			// Shares the instance tag so OnDestroy also kills a pending wave delay.
			Timing.RunCoroutine (_HandleNewWave (wave), Segment.Update, GetInstanceID ().ToString ());
		}

		IEnumerator<float> AfterSummonGuardian()
		{
			yield return Timing.WaitForSeconds (2f);
			// Time is paused until the final dialog close sets it back to 1 at count 9.
			Time.timeScale = 0f;
			CameraController.Instance.SetToDefaultPosition();
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
			SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data [9], null, HandlePopupDialogClosed);
		}

		IEnumerator<float> _HandleNewWave(int wave)
		{
			// Five seconds into waves 1, 2 and 3 the game pauses, the camera recenters and locks,
			// and the next dialog opens; other waves do nothing. Waves 1 and 2 set Gold to exactly
			// one archer tower or one golem tower.
			yield return Timing.WaitForSeconds (5f);

			if (wave == 1)
			{
				Time.timeScale = 0f;
				CameraController.Instance.SetToDefaultPosition();
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
				ArcherTowerData ad = Data.BaseData.Instance.GetLocalData<ArcherTowerData>(Data.LocalDataType.Archer);
				if (ad != null)
				{
					Singleton<Gameplay.GameData>.Instance.Gold = (ObscuredInt)ad.Cost;
				}
				SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data[6], null, HandlePopupDialogClosed);
			}
			else if (wave == 2)
			{
				Time.timeScale = 0f;
				CameraController.Instance.SetToDefaultPosition();
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
				GolemTowerData gd = Data.BaseData.Instance.GetLocalData<GolemTowerData>(Data.LocalDataType.Golem);
				if (gd != null)
				{
					Singleton<Gameplay.GameData>.Instance.Gold = (ObscuredInt)gd.Cost;
				}
				SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data[7], null, HandlePopupDialogClosed);
			}
			else if (wave == 3)
			{
				Time.timeScale = 0f;
				CameraController.Instance.SetToDefaultPosition();
				CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
				// Stocks item index 3 with exactly 3 before the item pointer steps in t_data[8].
				Data.BaseUser.Instance.InfoData.Items[3].Quantity = 3;
				SSSceneManager.Instance.PopUp ("DialogPopupScene", d_data[8], null, HandlePopupDialogClosed);
			}
		}
	}
}
