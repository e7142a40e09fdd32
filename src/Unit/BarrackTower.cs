/*
 * Runs a barracks tower that fetches a squad of soldiers from a pool, keeps them at a rally point
 * and replaces the dead over time. InitTower fetches numOfSoldier soldiers from the SoldierSpawner
 * and sends them to the point's default position. Rally events move that point for every living
 * soldier. When a soldier dies and training is ready, an inactive pooled soldier is revived.
 * ReadyToTrain keeps refilling at each timeTrainNewSoldier interval until activeSoldiers reaches
 * numOfSoldier. An upgrade passes soldier state to the new tower's soldiers, then returns the old
 * soldiers and this tower to their spawners.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
	public class BarrackTower : BaseTower, HasUnitTower
	{
		/// <summary>
		/// Whenever it is placed from a point, z is set to y / 10 (y = 2.5 gives z = 0.25), so
		/// depth follows the vertical position.
		/// </summary>
		private Vector3 rallyPoint;

		public int numOfSoldier;

		public float timeTrainNewSoldier;

		public Soldier mySoldier;

		/// <summary>
		/// True means a replacement can be trained at once; it stays false while the training timer
		/// runs.
		/// </summary>
		private bool isNewSoldierReady;

		/// <summary>
		/// Count of soldiers treated as alive: decremented on death, incremented when one is
		/// retrained.
		/// </summary>
		private int activeSoldiers;

		private Vector3 spawnPoint = new Vector3(0f, -0.19f, 0f);

		public List<Soldier> currentSoldiers = new List<Soldier>();

		public void HandleOnRallyDone(Vector3 point, bool isSuccess)
		{
			// Only living soldiers are redirected now; a dead one picks up rallyPoint when
			// TrainNewSoldier re-initialises it.
			if (isSuccess)
			{
				rallyPoint = point;
				rallyPoint.z = rallyPoint.y / 10f;
				for (int i = 0; i < currentSoldiers.Count; i++)
				{
					if (!currentSoldiers[i].isDead)
					{
						currentSoldiers[i].SetNewRallyPoint(rallyPoint);
					}
				}
			}
		}

		public void HandleOnRallyCancel()
		{
			// Removes both handlers, so later rally or UI state events no longer reach this tower.
			EventManager.RallyDone -= HandleOnRallyDone;
			EventManager.UIStateChanged -= HandleOnRallyCancel;
		}

		public override void InitTower(TowerPointController tpc)
		{
			base.InitTower(tpc);
			// Because of Clear, the loop starts at 0 and fetches a full squad of numOfSoldier
			// soldiers on every init.
			currentSoldiers.Clear();
			for (int i = currentSoldiers.Count; i < numOfSoldier; i++)
			{
				Soldier soldier = SingletonMonoBehaviour<SoldierSpawner>.Instance.GetSoldier(mySoldier.id);
				soldier.myName = myName;
				soldier.myTransform.position = myTransform.position + spawnPoint;
				for (int j = 0; j < soldier.myOwnSkill.Count; j++)
				{
					// Soldier skills start at -1 (not learned), matching the tower's skills, which
					// BaseTower.InitTower resets to -1.
					soldier.myOwnSkill[j].level = -1;
				}
				currentSoldiers.Add(soldier);
				// The rally point is reset to the point's default on each init, so a reused tower
				// starts from its default spot.
				rallyPoint = myPoint.defaultPos;
				rallyPoint.z = rallyPoint.y / 10f;
				soldier.Init(this, rallyPoint, i);
			}
			isNewSoldierReady = true;
			activeSoldiers = numOfSoldier;
		}

		public override void OnUpgrade(int br)
		{
			
			BarrackTower barrackTower = (BarrackTower)SingletonMonoBehaviour<TowerSpawner>.Instance.GetTower(id, level + 1, br);
			barrackTower.myTransform.position = myTransform.position;
			barrackTower.rallyPoint = rallyPoint;
			if (myPoint != null)
			{
				// The current rally point becomes the point's default, so the new tower's
				// InitTower sends its soldiers to where this squad was gathered.
				myPoint.defaultPos = rallyPoint;
			}
			if (barrackTower.mySoldier != null)
			{
				barrackTower.mySoldier.rallyPoint = rallyPoint;
			}
			myPoint.myTower = barrackTower;
			barrackTower.InitTower(myPoint);
			// Both towers must hold at least numOfSoldier soldiers. Each old soldier hands its
			// state to the matching new one, drops its target and effects, and goes back to the
			// pool.
			for (int i = 0; i < numOfSoldier; i++)
			{
				barrackTower.currentSoldiers[i].OnUpgradeFrom(currentSoldiers[i]);
				currentSoldiers[i].target = null;
				for (int j = 0; j < currentSoldiers[i].myEffects.Count; j++)
				{
					currentSoldiers[i].myEffects[j].OnGetRemove();
				}
				currentSoldiers[i].myEffects.Clear();
				SingletonMonoBehaviour<SoldierSpawner>.Instance.PushSoldier(currentSoldiers[i]);
			}
			currentSoldiers.Clear();
			SingletonMonoBehaviour<TowerSpawner>.Instance.PushTower(this);
		}

		public override void OnInactive()
		{
			for (int i = 0; i < currentSoldiers.Count; i++)
			{
				currentSoldiers[i].CancelInvoke();
				currentSoldiers[i].OnSell();
				SingletonMonoBehaviour<SoldierSpawner>.Instance.PushSoldier(currentSoldiers[i]);
			}
			base.OnInactive();
		}

		/// <summary>
		/// While training is on cooldown, the pending ReadyToTrain call covers the shortfall
		/// instead.
		/// </summary>
		public void OnSoldierGetKilled()
		{
			activeSoldiers--;
			if (isNewSoldierReady)
			{
				TrainNewSoldier();
			}
		}

		public void TrainNewSoldier()
		{
			Soldier soldier = null;
			for (int i = 0; i < numOfSoldier; i++)
			{
				// Takes the first inactive soldier in list order. If all are active, nothing is
				// trained and no timer is started.
				if (currentSoldiers.Count > i && !currentSoldiers[i].gameObject.activeInHierarchy)
				{
					soldier = currentSoldiers[i];
					soldier.gameObject.SetActive(true);
					break;
				}
			}
			if (soldier != null)
			{
				soldier.myTransform.position = myTransform.position + spawnPoint;
				soldier.Init(rallyPoint);
				isNewSoldierReady = false;
				activeSoldiers++;
				Invoke("ReadyToTrain", timeTrainNewSoldier);
			}
		}

		public override void OnUpgradeSkill(int id)
		{
			mySkills[id].level++;
			for (int i = 0; i < currentSoldiers.Count; i++)
			{
				currentSoldiers[i].myOwnSkill[id].level = mySkills[id].level;
			}
		}

		private void ReadyToTrain()
		{
			// With two of three soldiers dead, one is retrained now and the next after another
			// interval, until three are active.
			if (activeSoldiers < numOfSoldier)
			{
				TrainNewSoldier();
			}
			else
			{
				isNewSoldierReady = true;
			}
		}

		private void OnDisable()
		{
			// Cancels any pending ReadyToTrain so a disabled tower stops training.
			CancelInvoke();
		}

		public override void InitData()
		{
			base.InitData();
			LocalData.BarrackTowerData localData = Data.BaseData.Instance.GetLocalData<LocalData.BarrackTowerData>(Data.LocalDataType.Barrack, level + branch);
			if (localData != null)
			{
				int id = localData.Id;
				int levelUpgrade = Data.BaseUser.Instance.InfoData.GetLevelUpgrade(Data.UpgradeType.Barrack);
				InitBaseTowerData(data:localData, levelUpgrade:levelUpgrade);
				// Only the training time uses the upgrade level here; cost, sell value and rally
				// range come straight from the data.
				timeTrainNewSoldier = localData.GetTotalTimeTrainNewSoldier(id, levelUpgrade);
				cost = localData.Cost;
				sellValue = localData.SellCost;
				rallyRange = localData.RallyRange;
				mySoldier.InitBaseTowerData(data:localData, levelUpgrade:levelUpgrade);
				// The soldier id uses the same level + branch key as the data lookup, and
				// InitTower passes it to GetSoldier.
				mySoldier.id = level + branch;
			}
		}

		public override void SetData(LocalData.BaseUnitData data)
		{
			base.SetData(data);
			LocalData.BarrackTowerData barrackTowerData = data as LocalData.BarrackTowerData;
			if (data != null)
			{
				timeTrainNewSoldier = barrackTowerData.TimeTrainNewSoldier;
				cost = barrackTowerData.Cost;
				sellValue = barrackTowerData.SellCost;
				rallyRange = barrackTowerData.RallyRange;
				mySoldier.SetData(data);
			}
		}
	}
}
