/*
 * Extends the mage tower with a dragon that follows a rally point: rally events update rallyPoint
 * and pass it to myDragon, and deactivating the tower also deactivates the dragon. Skill upgrades
 * are copied to the mage's own skills, and an upgrade of skill 0 also levels up the dragon.
 */
using UnityEngine;

namespace Unit
{
	public class DruidTemple : MageTower, HasUnitTower
	{
		public Vector3 rallyPoint;

		public MageDragon myDragon;

		public void HandleOnRallyDone(Vector3 point, bool isSuccess)
		{
			if (isSuccess)
			{
				rallyPoint = point;
				rallyPoint.z = rallyPoint.y / 10f;
				myDragon.rallyPoint = rallyPoint;
			}
		}

		public void HandleOnRallyCancel()
		{
			EventManager.RallyDone -= HandleOnRallyDone;
			EventManager.UIStateChanged -= HandleOnRallyCancel;
		}

		public override void OnUpgradeSkill(int id)
		{
			mySkills[id].level++;
			((VoodooMaster)myMage).mySkill[id].level = mySkills[id].level;
			if (id == 0)
			{
				((VoodooMaster)myMage).OnDragonLevelUp();
			}
		}

		public override void SubInitTower()
		{
			base.SubInitTower();
			rallyPoint = myPoint.defaultPos;
			rallyPoint.z = rallyPoint.y / 10f;
		}

		public override void OnInactive()
		{
			base.OnInactive();
			if ((bool)myDragon)
			{
				myDragon.OnInactive();
			}
		}
	}
}
