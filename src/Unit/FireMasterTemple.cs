/*
 * A mage tower variant whose init enables the sub-animators and copies ranged stats to its mage,
 * but skips the main animator that MageTower.SubInitTower enables. Deactivation stops the mage
 * attacking, and skill upgrades are copied to the mage's own skill list.
 */
namespace Unit
{
	public class FireMasterTemple : MageTower
	{
		public override void SubInitTower()
		{
			InitDoctor();
		}

		private void InitDoctor()
		{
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

		public override void OnInactive()
		{
			myMage.canAttack = false;
			base.OnInactive();
		}

		public override void OnUpgradeSkill(int id)
		{
			mySkills[id].level++;
			(myMage as DrStrange).mySkills[id].level = mySkills[id].level;
		}
	}
}
