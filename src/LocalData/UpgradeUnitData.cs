/*
 * Holds the upgrade bonuses for each tower type and for heroes. Every subclass first runs the
 * shared base parse, then reads its own prefixed keys (a_, b_, m_, g_, h_) from a string
 * dictionary into floats. Its getters unlock each bonus in a fixed order by upgrade level: the
 * first at level 1 and above, the next at 2 and above, and so on. Below a bonus's threshold the
 * getter returns 0. Most percentages are turned into fractions by dividing by 100; a few values
 * are returned as stored.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LocalData
{
    /// <summary>
    /// A shared base type for the tower and hero upgrade records; it adds nothing to BaseItemData.
    /// </summary>
    public class UpgradeUnitData : BaseItemData
    {
    }

    // archer
    public class UpgradeArcherTowerData : UpgradeUnitData
    {
        //archer tower
        float damagePercent;
        float rangePercent;
        float armorIgore;
        float costReducedPercent;
        float poisonChance;
        float poisonDamage;
        float poisonTime;

        /// <summary>
        /// These properties return the raw configured numbers. The Get methods below add the level
        /// gate and any scaling.
        /// </summary>
        public float DamagePercent { get { return damagePercent; } }
        public float RangePercent { get { return rangePercent; } }
        public float ArmorIgore { get { return armorIgore; } }
        public float CostReducedPercent { get { return costReducedPercent; } }
        public float PoisonChance { get { return poisonChance; } }
        public float PoisonDamage { get { return poisonDamage; } }
        public float PoisonTime { get { return poisonTime; } }

        #region upgrade archer tower

        /// <summary>
        /// Unlocked from upgrade level 1, as a fraction: a configured 25 gives 0.25.
        /// </summary>
        public float GetDamagePercent(int levelUpgrade)
        {
            if (levelUpgrade > 0)
            {
                return DamagePercent / 100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 2; a configured 10 gives 0.1.
        /// </summary>
        public float GetRangePercent(int levelUpgrade)
        {
            if (levelUpgrade >1)
            {
                return RangePercent / 100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 3 as a fraction.
        /// </summary>
        public float GetArmorIgnore(int levelUpgrade)
        {
            if (levelUpgrade >2)
            {
                return ArmorIgore/100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 4 as a fraction.
        /// </summary>
        public float GetCostReducedPercent(int levelUpgrade)
        {
            if (levelUpgrade > 3)
            {
                return CostReducedPercent / 100f;
            }
            return 0;
        }

        /// <summary>
        /// The base fields are parsed before the archer keys. A missing key keeps the field's
        /// value, and float.Parse throws on bad text. The poison values are reached only through
        /// their raw properties, since no level-gated getter reads them.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if(data.ContainsKey("a_damage_bonus"))
            {
               damagePercent = float.Parse(data["a_damage_bonus"]);
            }

            if (data.ContainsKey("a_range_bonus"))
            {
                rangePercent = float.Parse(data["a_range_bonus"]);
            }

            if (data.ContainsKey("a_armor_ignore"))
            {
                armorIgore = float.Parse(data["a_armor_ignore"]);
            }

            if (data.ContainsKey("a_reduce_cost"))
            {
                costReducedPercent = float.Parse(data["a_reduce_cost"]);
            }

            if (data.ContainsKey("a_poison_chance"))
            {
                poisonChance = float.Parse(data["a_poison_chance"]);
            }

            if (data.ContainsKey("a_poison_damage"))
            {
                poisonDamage = float.Parse(data["a_poison_damage"]);
            }

            if (data.ContainsKey("a_poison_time"))
            {
                poisonTime = float.Parse(data["a_poison_time"]);
            }
        }
        #endregion
    }

    //barrack
    public class UpgradeBarrackTowerData : UpgradeUnitData
    {
        //barrack
        float hpPercent;
        float trainFaster;
        float armor;
        float damagePercent;
        float vampireRate;

        public float HpPercent { get { return hpPercent; } }
        public float TrainFaster { get { return trainFaster; } }
        public float Armor { get { return armor; } }
        public float DamagePercent { get { return damagePercent; } }
        public float VampireRate { get { return vampireRate; } }
        #region upgrade barack

        /// <summary>
        /// Unlocked from upgrade level 1; a configured 20 gives 0.2.
        /// </summary>
        public float GetHpPercent(int levelUpgrade)
        {
            if (levelUpgrade > 0)
            {
                return HpPercent / 100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 2. It is returned as stored, not divided by 100.
        /// </summary>
        public float GetTrainFaster(int levelUpgrade)
        {
            if (levelUpgrade > 1)
            {
                return TrainFaster;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 3 and returned as stored.
        /// </summary>
        public float GetArmorResistanceBonus(int levelUpgrade)
        {
            if (levelUpgrade > 2)
            {
                return Armor;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 4 as a fraction. VampireRate has no gated getter here.
        /// </summary>
        public float GetDamagePercent(int levelUpgrade)
        {
            if (levelUpgrade >3)
            {
                return DamagePercent/100f;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// The base parse runs before the null check, so null input is handled by the base first.
        /// The barrack keys are read only when data is non-null.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            if (data == null)
                return;

            if(data.ContainsKey("b_hp_bonus"))
            {
                hpPercent = float.Parse(data["b_hp_bonus"]);
            }

            if (data.ContainsKey("b_reduce_train_time"))
            {
                trainFaster = float.Parse(data["b_reduce_train_time"]);
            }

            if (data.ContainsKey("b_bonus_armor"))
            {
                armor = float.Parse(data["b_bonus_armor"]);
            }

            if (data.ContainsKey("b_bonus_damage"))
            {
                damagePercent = float.Parse(data["b_bonus_damage"]);
            }

            if (data.ContainsKey("b_vampire_rate"))
            {
                vampireRate = float.Parse(data["b_vampire_rate"]);
            }
        }

    }

    //mage upgrade
    public class UpgradeMageTowerData : UpgradeUnitData
    {
        //Mage
        float atkSpdPercent;
        float rangePercent;
        float resistIgnore;
        float damagePercent;
        float armorReduce;

        public float AtkSpdPercent { get { return atkSpdPercent; } }
        public float RangePercent { get { return rangePercent; } }
        public float ResistIgnore { get { return resistIgnore; } }
        public float DamagePercent { get { return damagePercent; } }
        public float ArmorReduce { get { return armorReduce; } }

        #region upgrade mage tower
        /// <summary>
        /// Returns the stored percent as a fraction, e.g. a configured 20 gives 0.2.
        /// </summary>
        public float GetAttackSpeedPercent(int levelUpgrade)
        {
            if (levelUpgrade > 0)
            {
                return AtkSpdPercent/100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 2 as a fraction.
        /// </summary>
        public float GetRangePercent(int levelUpgrade)
        {
            if (levelUpgrade > 1)
            {
                return RangePercent/100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 3 as a fraction.
        /// </summary>
        public float GetResistanceIgnore(int levelUpgrade)
        {
            if (levelUpgrade > 2)
            {
                return ResistIgnore/100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 4 as a fraction. ArmorReduce is reached only through its raw
        /// property.
        /// </summary>
        public float GetDamagePercent(int levelUpgrade)
        {
            if (levelUpgrade > 3)
            {
                return DamagePercent/100f;
            }
            return 0;
        }

        /// <summary>
        /// Parses the m_ keys after the base fields. A missing key leaves its field at its current
        /// value.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            if (data == null)
                return;

            if (data.ContainsKey("m_atk_spd_bonus"))
            {
                atkSpdPercent = float.Parse(data["m_atk_spd_bonus"]);
            }

            if (data.ContainsKey("m_range_bonus"))
            {
                rangePercent = float.Parse(data["m_range_bonus"]);
            }

            if (data.ContainsKey("m_resist_ignore"))
            {
                resistIgnore = float.Parse(data["m_resist_ignore"]);
            }

            if (data.ContainsKey("m_damage_bonus"))
            {
                damagePercent = float.Parse(data["m_damage_bonus"]);
            }

            if (data.ContainsKey("m_reduce_armor"))
            {
                armorReduce = float.Parse(data["m_reduce_armor"]);
            }
        }
        #endregion
    }

    //golem upgrade
    public class UpgradeGolemTowerData : UpgradeUnitData
    {
        //golem tower
        float damagePercent;
        float rangePercent;
        float costReducedPercent;
        float stunChance;
        float magicDamagePercent;

        public float DamagePercent { get { return damagePercent; } }
        public float RangePercent { get { return rangePercent; } }
        public float CostReducedPercent { get { return costReducedPercent; } }
        public float StunChance { get { return stunChance; } }
        public float MagicDamagePercent { get { return magicDamagePercent; } }

        #region upgrade golem tower
        /// <summary>
        /// Unlocked from upgrade level 1; a configured 15 gives 0.15.
        /// </summary>
        public float GetDamagePercent(int levelUpgrade)
        {
            if (levelUpgrade > 0)
            {
                return DamagePercent/100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 2 as a fraction.
        /// </summary>
        public float GetRangePercent(int levelUpgrade)
        {
            if (levelUpgrade > 1)
            {
                return RangePercent /100f;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 3 as a fraction. Stun chance and magic damage are reached
        /// only through their raw properties.
        /// </summary>
        public float GetCostReducedPercent(int levelUpgrade)
        {
            if (levelUpgrade >2)
            {
                return CostReducedPercent/100f;
            }
            return 0;
        }

        /// <summary>
        /// Parses the g_ keys after the base fields. float.Parse throws on non-numeric text.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            if (data == null)
                return;

            if (data.ContainsKey("g_damage_bonus"))
            {
                damagePercent = float.Parse(data["g_damage_bonus"]);
            }

            if (data.ContainsKey("g_range_bonus"))
            {
                rangePercent = float.Parse(data["g_range_bonus"]);
            }

            if (data.ContainsKey("g_reduce_cost"))
            {
                costReducedPercent = float.Parse(data["g_reduce_cost"]);
            }

            if (data.ContainsKey("g_stun_chance"))
            {
                stunChance = float.Parse(data["g_stun_chance"]);
            }

            if (data.ContainsKey("g_magic_damage_bonus"))
            {
                magicDamagePercent = float.Parse(data["g_magic_damage_bonus"]);
            }
        }
        #endregion
    }

    //hero upgrade
    public class UpgradeBaseHeroData : UpgradeUnitData
    {
        //hero
        float hpPerLevel;
        float armor;
        float vampireRate;
        float reviveFaster;
        float damagePerLevel;

        public float HpPerLevel { get { return hpPerLevel; } }
        public float Armor { get { return armor; } }
        public float VampireRate { get { return vampireRate; } }
        public float ReviveFaster { get { return reviveFaster; } }
        public float DamagePerLevel { get { return damagePerLevel; } }

        #region upgrade hero
        /// <summary>
        /// Unlocked from upgrade level 1 and scaled by the hero's level. An hp_per_level of 12 at
        /// hero level 5 gives 60.
        /// </summary>
        public float GetHealthBonus(int levelHero, int levelUpgrade)
        {
            if (levelUpgrade > 0)
            {
                return hpPerLevel * levelHero;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 2. It is returned as stored, and hero level is not used.
        /// </summary>
        public float GetArmorResistanceBonus(int levelHero , int upgradeLevel)
        {
            if (upgradeLevel > 1)
            {
                return armor;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 3 as a fraction; a configured 8 gives 0.08.
        /// </summary>
        public float GetLifeStealBonus(int levelHero ,int upgradeLevel)
        {
            if (upgradeLevel > 2)
            {
                return (vampireRate/100f);
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 4 and returned as stored.
        /// </summary>
        public float GetTimeReviveBonus(int levelHero, int upgradeLevel)
        {
            if (upgradeLevel > 3)
            {
                return reviveFaster;
            }
            return 0;
        }

        /// <summary>
        /// Unlocked from upgrade level 5 and scaled by hero level. A damage_per_level of 3 at hero
        /// level 10 gives 30.
        /// </summary>
        public float GetDamageBonus(int levelHero,int upgradeLevel)
        {
            if (upgradeLevel > 4)
            {
                return damagePerLevel*levelHero;
            }
            return 0;
        }

	    /// <summary>
	    /// This and the other passive-bonus getters below return 0 for any hero or passive level.
	    /// </summary>
	    internal float GetMoveSpeedBonus (int levelHero, int levelUpgradePassive)
		{
			return 0;
			
		}

	    internal float GetAttackSpeedBonus (int levelHero, int levelUpgradePassive)
		{
			return 0;
		
		}

	    internal float GetAttackRangeBonus (int levelHero, int levelUpgradePassive)
		{
			return 0;
		
		}

	    internal float GetCritChanceBonus (int levelHero, int levelUpgradePassive)
		{
			return 0;
		
		}

	    internal float GetCritDamageBonus (int levelHero, int levelUpgradePassive)
		{
			return 0;
		
		}

	    internal float GetRegentRateBonus (int levelHero, int levelUpgradePassive)
		{
			return 0;
		
		}

	    internal float GetMoveSpeedFastBonus (int levelHero, int levelUpgradePassive)
		{
			return 0;
		
		}
		#endregion

        /// <summary>
        /// Parses the h_ keys after the base fields. A missing key keeps its field's current value.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);
            if (data == null)
                return;

            if (data.ContainsKey("h_hp_per_level"))
            {
                hpPerLevel = float.Parse(data["h_hp_per_level"]);
            }

            if (data.ContainsKey("h_armor_bonus"))
            {
                armor = float.Parse(data["h_armor_bonus"]);
            }

            if (data.ContainsKey("h_vampire_rate"))
            {
                vampireRate = float.Parse(data["h_vampire_rate"]);
            }

            if (data.ContainsKey("h_revive_faster"))
            {
                reviveFaster = float.Parse(data["h_revive_faster"]);
            }

            if (data.ContainsKey("h_damage_per_level"))
            {
                damagePerLevel = float.Parse(data["h_damage_per_level"]);
            }
     
        }
    }

}
