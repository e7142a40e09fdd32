/*
 * Applies the player's upgrades to towers and soldiers as they are created. ReadUpgradeData loads
 * the upgrade values for each branch. ApplyUpgrade calls InitData on the tower prefabs and, from
 * the player's upgrade levels, subscribes handlers to private creation events. Start links those
 * events to the global EventManager, so each new tower or soldier passes through
 * HandleTowerObjectCreated or HandleSoldierObjectCreated. The subscribed handlers set penetration
 * values or hook damage callbacks on the unit, and the damage handlers read the fields filled by
 * ReadUpgradeData.
 */
using System;
using UnityEngine;
using Data;
using LocalData;
using Unit;
using System.Collections.Generic;

public class UpgradeManager : SingletonMonoBehaviour<UpgradeManager>
{
	#region Upgrade Events
	private delegate void ArcherTowerEvent (ArcherTower tower);
	private event ArcherTowerEvent NewArcherTowerCreated;
	
	private delegate void ElfSentinelTowerEvent (ElfSentinelTower tower);
	private event ElfSentinelTowerEvent NewElfTowerCreated;
	
	private delegate void MageTowerEvent (MageTower tower);
	private event MageTowerEvent NewMageTowerCreated;
	
	private delegate void GolemEvent (GolemTower tower);
	private event GolemEvent NewGolemCreated;
	
	private delegate void HeroEvent (BaseHero hero);
	
	private delegate void SoldierEvent (Soldier soldier);
	private event SoldierEvent NewSoldierCreated;
	#endregion
	
	#region Upgrade Datas
	private LocalData.UpgradeArcherTowerData archersUpgradeData;
	private LocalData.UpgradeBarrackTowerData barracksUpgradeData;
	private LocalData.UpgradeMageTowerData magesUpgradeData;
	private LocalData.UpgradeGolemTowerData golemsUpgradeData;
	private LocalData.UpgradeBaseHeroData herosUpgradeData;
	#endregion
	
	#region Upgrade Tower References
	private List<ArcherTower> archers;
	private List<BarrackTower> barracks;
	private List<MageTower> mages;
	private List<GolemTower> golems;
	#endregion
	
	/// <summary>
	/// ApplyUpgrade runs only while this is true; it is cleared on each run, and the upgrade
	/// screen sets it again when it closes.
	/// </summary>
	internal bool CanReadTowerData = true;
	
	void Start ()
	{
		EventManager.TowerObjectCreated += HandleTowerObjectCreated;
		EventManager.SoldierObjectCreated += HandleSoldierObjectCreated;
	}
	
	/// <summary>
	/// Dropping all subscribers before ApplyUpgrade resubscribes keeps handlers from piling up when
	/// upgrades are applied more than once.
	/// </summary>
	private void ResetUpgrade ()
	{
		NewArcherTowerCreated = null;
		NewSoldierCreated = null;
		NewMageTowerCreated = null;
		NewGolemCreated = null;
		NewElfTowerCreated = null;
	}
	
	void HandleSoldierObjectCreated (Soldier soldier)
	{
		if (NewSoldierCreated != null)
		{
			NewSoldierCreated (soldier);
		}
	}
	
	void HandleTowerObjectCreated (BaseTower tower)
	{
		// Dispatches on the first matching type in this order. Other tower types, such as
		// barracks, get nothing here; their soldiers arrive through the soldier event.
		if (tower is ArcherTower)
		{
			if (NewArcherTowerCreated != null)
			{
				NewArcherTowerCreated ((ArcherTower)tower);
			}
		} else if (tower is MageTower)
		{
			if (NewMageTowerCreated != null)
			{
				NewMageTowerCreated ((MageTower)tower);
			}
		} else if (tower is GolemTower)
		{
			if (NewGolemCreated != null)
			{
				NewGolemCreated ((GolemTower)tower);
			}
		} else if (tower is ElfSentinelTower)
		{
			if (NewElfTowerCreated != null)
			{
				NewElfTowerCreated ((ElfSentinelTower)tower);
			}
		}
	}
	
	public void ReadUpgradeData ()
	{
		BaseData baseData = BaseData.Instance;
		// The index picks the branch: 0 archer, 1 barrack, 2 mage, 3 golem, 4 hero. The first four
		// match the Upgrades indexes used in ApplyUpgrade.
		archersUpgradeData = BaseData.Instance.GetLocalData <UpgradeArcherTowerData>(LocalDataType.UpgradeUnit, 0);
		barracksUpgradeData = BaseData.Instance.GetLocalData <UpgradeBarrackTowerData>(LocalDataType.UpgradeUnit, 1);
		magesUpgradeData = BaseData.Instance.GetLocalData <UpgradeMageTowerData>(LocalDataType.UpgradeUnit, 2);
		golemsUpgradeData = BaseData.Instance.GetLocalData <UpgradeGolemTowerData>(LocalDataType.UpgradeUnit, 3);
		herosUpgradeData = BaseData.Instance.GetLocalData <UpgradeBaseHeroData>(LocalDataType.UpgradeUnit, 4);
	}
	
	public void ApplyUpgrade ()
	{
		if (!CanReadTowerData)
		{
			return;
		}
		CanReadTowerData = false;
		ResetUpgrade ();
		
		MainMenuController.Instance.ReadTowerSkillData ();
		
		// Each prefab list is fetched once and kept for later calls.
		if (archers == null)
		{
			archers = BaseData.Instance.GetAllPrefabData <ArcherTower>(PrefabDataType.Archer);
		}
		if (barracks == null)
		{
			barracks = BaseData.Instance.GetAllPrefabData <BarrackTower>(PrefabDataType.Barrack);
		}
		if (mages == null)
		{
			mages = BaseData.Instance.GetAllPrefabData <MageTower>(PrefabDataType.Mage);
		}
		if (golems == null)
		{
			golems = BaseData.Instance.GetAllPrefabData <GolemTower>(PrefabDataType.Golem);
		}
		
		//Apply for Archer Towers
		if (archers != null)
		{
			for (int i = 0; i < archers.Count; i++)
			{
				archers[i].InitData ();	
			}
		}
		
		// Level sets how many cases run, since i goes from 0 to Level-1. Level 3 reaches case 2
		// and adds armor ignore; level 5 also reaches case 4 and adds poison.
		for (int i = 0; i < BaseUser.Instance.InfoData.Upgrades[0].Level; i++)
		{
			switch (i)
			{
			case 0:
				break;
			case 1:
				break;
			case 2:
				NewArcherTowerCreated += ArcherIgnoreEnemyArmor;
				NewElfTowerCreated += ElfArcherIgnoreEnemyArmor;
				break;
			case 3:
				break;
			case 4:
				NewArcherTowerCreated += ArcherPoisonOnAttack;
				NewElfTowerCreated += ElfArcherPoisonOnAttack;
				break;
			}
		}
		
		//Apply for Barrack towers
		if (barracks != null)
		{
			for (int i = 0; i < barracks.Count; i++)
			{
				barracks[i].InitData();	
			}
		
		
			for (int i = 0; i < BaseUser.Instance.InfoData.Upgrades[1].Level; i++)
			{
				switch (i)
				{
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					NewSoldierCreated += SoldierGetHealOnAttack;
					break;
				}
			}
			
			//Apply for Mage Towers
			if (mages != null)
			{
				for (int i = 0; i < mages.Count; i++)
				{
					mages[i].InitData();	
				}
			}
			for (int i = 0; i < BaseUser.Instance.InfoData.Upgrades[2].Level; i++)
			{
				switch (i)
				{
				case 0:
					break;
				case 1:
					break;
				case 2:
					NewMageTowerCreated += MageIgnoreEnemyResist;
					break;
				case 3:
					break;
				case 4:
					NewMageTowerCreated += MageReduceEnemyArmor;
					break;
				}
			}
			
			//Apply for Golem
			if (golems != null)
			{
				for (int i = 0; i < golems.Count; i++)
				{
					golems[i].InitData();	
				}
			}
			for (int i = 0; i < BaseUser.Instance.InfoData.Upgrades[3].Level; i++)
			{
				switch (i)
				{
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					NewGolemCreated += GolemStunOnAttack;
					break;
				case 4:
					NewGolemCreated += GolemBonusMagicDamage;
					break;
				}
			}
		}
	}
	
	private void GolemBonusMagicDamage (GolemTower tower)
	{
		tower.OnDealDamage += AddMagicDamage;
	}
	
	private void AddMagicDamage (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
	{
		// Only physical hits trigger the bonus, which scales with the target's health at that
		// moment: health 200 with MagicDamagePercent 10 gives 20 magic damage.
		if (damageType == BaseUnit.DAMAGE_TYPE.PHYSIC)
		{
			float magicDamage = target.health * golemsUpgradeData.MagicDamagePercent/100;
			target.EventGetAttacked (magicDamage, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, attacker, target);
		}
	}
	
	private void GolemStunOnAttack (GolemTower tower)
	{
		tower.OnDealDamage += StunAttack;
	}
	
	private void StunAttack (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
	{
		if (!target.isDead)
		{
			// Random.Range with int bounds returns 0 to 99, so a StunChance of 25 stuns on 25 of
			// the 100 values; the stun's liveTime is 1.
			int randomChance = UnityEngine.Random.Range (0, 100);
			if (randomChance < golemsUpgradeData.StunChance)
			{
				StunEffect effect = (StunEffect)EffectSpawner.Instance.GetEffect (12);
				effect.target = target;
				effect.liveTime = 1;
				effect.Init();
			}
		}
	}
	
	private void MageReduceEnemyArmor (MageTower tower)
	{
		tower.myMage.OnDealDamage += HandleOnDealDamage;
	}
	
	void HandleOnDealDamage (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
	{
		// Applies only on magic hits against living targets.
		if (damageType == BaseUnit.DAMAGE_TYPE.MAGIC && !target.isDead)
		{
			ArmorReduceEffect effect = (ArmorReduceEffect)EffectSpawner.Instance.GetEffect (51);
			effect.Init (target, magesUpgradeData.ArmorReduce);
		}
	}
	
	private void MageIgnoreEnemyResist (MageTower tower)
	{
		// Turns a percent into a fraction: ResistIgnore 30 sets 0.3.
		tower.myMage.resistPenetrate = magesUpgradeData.ResistIgnore/100f;
	}
	
	private void SoldierGetHealOnAttack (Soldier soldier)
	{
		soldier.OnDealDamage += SoldierLifeSteal;
	}
	
	private void SoldierLifeSteal (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
	{
		// Sends the attacker a negative share of its own hit, with no source unit: damage 40 at
		// VampireRate 20 gives -8.
		attacker.EventGetAttacked (-damage*barracksUpgradeData.VampireRate/100, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.MELEE, null, attacker);
		
		BaseEffect effect = EffectSpawner.Instance.GetEffect (50);
		effect.myTransform.position = attacker.myTransform.position + attacker.effectPoint;
		effect.Init();
	}
	
	private void ArcherIgnoreEnemyArmor (ArcherTower tower)
	{
		for (int i = 0; i < tower.myArchers.Length; i++)
		{
			// Every archer in the tower gets the same fraction; ArmorIgore 25 gives 0.25.
			tower.myArchers[i].armorPenetrate = archersUpgradeData.ArmorIgore/100f;
		}
	}
	
	private void ElfArcherIgnoreEnemyArmor (ElfSentinelTower tower)
	{
		tower.myArcher.armorPenetrate = archersUpgradeData.ArmorIgore/100f;
	}
	
	private void ArcherPoisonOnAttack (ArcherTower tower)
	{
		for (int i = 0; i < tower.myArchers.Length; i++)
		{
			tower.myArchers[i].OnDealDamage += PoisonAttack;
		}
	}
	
	private void ElfArcherPoisonOnAttack (ElfSentinelTower tower)
	{
		tower.myArcher.OnDealDamage += PoisonAttack;
	}
	
	
	private void PoisonAttack (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
	{
		if (!target.isDead)
		{
			int randomChance = UnityEngine.Random.Range (0, 100);
			if (randomChance < archersUpgradeData.PoisonChance)
			{
				PoisonEffect effect = (PoisonEffect)EffectSpawner.Instance.GetEffect (21);
				effect.myTransform.position = target.myTransform.position;
				effect.target = target;
				// Spreads the total over the duration: PoisonDamage 30 over a PoisonTime of 3
				// gives 10 per second for 3 seconds.
				effect.damagePerSec = archersUpgradeData.PoisonDamage/archersUpgradeData.PoisonTime;
				effect.liveTime = archersUpgradeData.PoisonTime;
				effect.Init();
			}
		}
	}
}
