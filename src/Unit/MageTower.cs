/*
 * Base for towers whose attacks are made by a single Mage unit. SubInitTower, called from
 * BaseTower.InitTower, enables the tower and sub-animators and copies the tower's ranged stats to
 * the mage before initialising it. OnInactive disables those animators again and stops the mage
 * attacking. Stun is passed to the mage. An upgrade swaps in the next-level tower from the spawner
 * and deactivates this one.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;
using UnityEngine;

namespace Unit
{
	public class MageTower : BaseTower
	{
		public Mage myMage;

		public Animator[] subAnim;

		public override void SubInitTower()
		{
			myAnim.enabled = true;
			for (int i = 0; i < subAnim.Length; i++)
			{
				subAnim[i].enabled = true;
			}
			myMage.minRangedDamage = minRangedDamage;
			myMage.maxRangedDamage = maxRangedDamage;
			myMage.maxAttackRange = maxAttackRange;
			myMage.maxAttackSpeed = maxAttackSpeed;
			myMage.maxCritChance = maxCritChance;
			myMage.maxCritDamage = maxCritDamage;
			myMage.Init();
		}

		public override void OnUpgrade(int branch)
		{
			
			// The next tower is keyed by the same id, the next level and the chosen branch, and it
			// is initialised on this point before this tower is pooled.
			MageTower mageTower = (MageTower)SingletonMonoBehaviour<TowerSpawner>.Instance.GetTower(id, level + 1, branch);
			mageTower.myTransform.position = myTransform.position;
			myPoint.myTower = mageTower;
			mageTower.InitTower(myPoint);
			OnInactive();
		}

		public override void OnInactive()
		{
			myMage.canAttack = false;
			if ((bool)myAnim)
			{
				myAnim.enabled = false;
			}
			for (int i = 0; i < subAnim.Length; i++)
			{
				subAnim[i].enabled = false;
			}
			base.OnInactive();
		}

		public override void OnStunned()
		{
			// Stun is passed to the mage instead of being held by the tower.
			myMage.isStun = true;
		}

		public override void OnStunExpired()
		{
			myMage.isStun = false;
		}

		public override void InitData()
		{
			base.InitData();
			LocalData.MageTowerData localData = Data.BaseData.Instance.GetLocalData<LocalData.MageTowerData>(Data.LocalDataType.Mage, level + branch);
			int levelUpgrade = Data.BaseUser.Instance.InfoData.GetLevelUpgrade(Data.UpgradeType.Mage);
			if (localData == null)
			{
				return;
			}
			InitBaseTowerData(localData, levelUpgrade);
			// Cost and sell value are the data's base values, not adjusted for upgrades.
			cost = localData.Cost;
			sellValue = localData.SellCost;
		}

		public override void SetData(LocalData.BaseUnitData data)
		{
			base.SetData(data);
			LocalData.MageTowerData localData = data as LocalData.MageTowerData;
			if (localData != null)
			{
				cost = localData.Cost;
				sellValue = localData.SellCost;
			}
		}
	}
}
