/*
 * Stores a unit's raw combat stats, read from either a string dictionary or an
 * ImportedDataContainer. The GetTotal* methods here ignore their level arguments and return the
 * parsed values unchanged. Subclasses override them to add level, upgrade or cached bonuses.
 * UpgradeUnitData holds the upgrade table shared with subclasses, which cast it to their own
 * upgrade type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class BaseUnitData
    {
        private int id;
        private float health;
        private float moveSpeed;
        private float attackSpeed;
        private float armor;
        private float resistance;
        private float maxDamage;
        private float minDamage;
        private float maxRangedDamage;
        private float minRangedDamage;
        private float attackRange;
        /// <summary>
        /// Protected so a subclass parser can rescale them after the base parse, as the hero parser
        /// does.
        /// </summary>
        protected float critChance;
        protected float critDamage;
        private float regenRate;

        public string MyName;

        #region public parameter
        public int Id
        {
            get { return id; }
        }

        public float Health
        {
            get
            {
                return health;
            }
        }

        public float MoveSpeed
        {
            get
            {
                return moveSpeed;
            }
        }

        public float AttackSpeed
        {
            get
            {
                return attackSpeed;
            }
        }

        public float Armor
        {
            get
            {
                return armor;
            }
        }

        public float Resistance
        {
            get
            {
                return resistance;
            }
        }

        public float MaxDamage
        {
            get
            {
                return maxDamage;
            }
        }

        public float MinDamage
        {
            get
            {
                return minDamage;
            }
        }

        public float MaxRangedDamage
        {
            get
            {
                return maxRangedDamage;
            }
        }

        public float MinRangedDamage
        {
            get
            {
                return minRangedDamage;
            }
        }

        public float AttackRange
        {
            get
            {
                return attackRange;
            }
        }

        public float CritChance
        {
            get
            {
                return critChance;
            }
        }

        public float CritDamage
        {
            get
            {
                return critDamage;
            }
        }

        public float RegenRate
        {
            get
            {
                return regenRate;
            }
        }
        #endregion

        /// <summary>
        /// Set through SetUpgradeUnitData or the property setter.
        /// </summary>
        UpgradeUnitData upgradeUnitData;

        /// <summary>
        /// Never returns null: if no table was set, an empty UpgradeUnitData is created on first
        /// read and kept.
        /// </summary>
        protected UpgradeUnitData UpgradeUnitData {
            get {
                if (upgradeUnitData == null) {
                    upgradeUnitData = new UpgradeUnitData();
                }
                return upgradeUnitData;
            }
            set {
                upgradeUnitData = value;
            }
        }

        public BaseUnitData()
        {

        }

        /// <summary>
        /// Replaces the upgrade table. A subclass that already resolved and stored its own cast of
        /// the old table keeps using that object.
        /// </summary>
        public void SetUpgradeUnitData(UpgradeUnitData data)
        {
            upgradeUnitData = data;
        }

        /// <summary>
        /// Base behaviour: the level arguments are not used and the parsed value is returned.
        /// Overrides add their own bonuses.
        /// </summary>
        public virtual float GetTotalHealth(int levelUnit = 0, int levelUpgrade = 0)
        {
            return Health;
        }

        public virtual float GetTotalMoveSpeed(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MoveSpeed;
        }

        public virtual float GetTotalAttackSpeed(int levelUnit = 0, int levelUpgrade = 0)
        {
            return AttackSpeed;
        }

        public virtual float GetTotalArmor(int levelUnit = 0, int levelUpgrade = 0)
        {
            return Armor;
        }

        public virtual float GetTotalResistance(int levelUnit = 0, int levelUpgrade = 0)
        {
            return Resistance;
        }

        public virtual float GetTotalMaxDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MaxDamage;
        }

        public virtual float GetTotalMinDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MinDamage;
        }

        public virtual float GetTotalMaxRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MaxRangedDamage;
        }

        public virtual float GetTotalMinRangeDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return MinRangedDamage;
        }

        public virtual float GetTotalAttackRange(int levelUnit = 0, int levelUpgrade = 0)
        {
            return AttackRange;
        }

        public virtual float GetTotalCritChance(int levelUnit = 0, int levelUpgrade = 0)
        {
            return CritChance;
        }

        public virtual float GetTotalCritDamage(int levelUnit = 0, int levelUpgrade = 0)
        {
            return CritDamage;
        }

        public virtual float GetTotalRegentRate(int levelUnit = 0, int levelUpgrade = 0)
        {
            return RegenRate;
        }

        /// <summary>
        /// A null dictionary changes nothing. Missing keys keep their earlier values, so a second
        /// parse overlays only the keys it contains. float.Parse uses the current culture, so
        /// decimal separators in the sheet must match it, and a malformed value throws.
        /// </summary>
        public virtual void ParseData(Dictionary<string, string> data)
        {
            if (data == null)
            {
                return;
            }
            if (data.ContainsKey("id"))
            {
                id = int.Parse(data["id"]);
            }
            if (data.ContainsKey("health"))
            {
                health = float.Parse(data["health"]);
            }
            if (data.ContainsKey("move_speed"))
            {
                moveSpeed = float.Parse(data["move_speed"]);
            }
            if (data.ContainsKey("attack_speed"))
            {
                attackSpeed = float.Parse(data["attack_speed"]);
            }
            if (data.ContainsKey("armor"))
            {
                armor = float.Parse(data["armor"]);
            }
            if (data.ContainsKey("resistance"))
            {
                resistance = float.Parse(data["resistance"]);
            }
            if (data.ContainsKey("min_damage"))
            {
                minDamage = float.Parse(data["min_damage"]);
            }
            if (data.ContainsKey("max_damage"))
            {
                maxDamage = float.Parse(data["max_damage"]);
            }
            if (data.ContainsKey("min_ranged_damage"))
            {
                minRangedDamage = float.Parse(data["min_ranged_damage"]);
            }
            if (data.ContainsKey("max_ranged_damage"))
            {
                maxRangedDamage = float.Parse(data["max_ranged_damage"]);
            }
            if (data.ContainsKey("attack_range"))
            {
                attackRange = float.Parse(data["attack_range"]);
            }
            if (data.ContainsKey("crit_chance"))
            {
                critChance = float.Parse(data["crit_chance"]);
            }
            if (data.ContainsKey("crit_damage"))
            {
                critDamage = float.Parse(data["crit_damage"]);
            }
            if (data.ContainsKey("regen_rate"))
            {
                regenRate = float.Parse(data["regen_rate"]);
            }
        }

        /// <summary>
        /// Reads the same stats as the dictionary overload, but converts them with the container's
        /// ToInt and ToFloat.
        /// </summary>
        public virtual void ParseData(ImportedDataContainer data)
        {
            if (data.Contains("id"))
            {
                id = data.GetData("id").ToInt();
            }
            if (data.Contains("health"))
            {
                health = data.GetData("health").ToFloat();
            }
            if (data.Contains("move_speed"))
            {
                moveSpeed = data.GetData("move_speed").ToFloat();
            }
            if (data.Contains("attack_speed"))
            {
                attackSpeed = data.GetData("attack_speed").ToFloat();
            }
            if (data.Contains("armor"))
            {
                armor = data.GetData("armor").ToFloat();
            }
            if (data.Contains("resistance"))
            {
                resistance = data.GetData("resistance").ToFloat();
            }
            if (data.Contains("min_damage"))
            {
                minDamage = data.GetData("min_damage").ToFloat();
            }
            if (data.Contains("max_damage"))
            {
                maxDamage = data.GetData("max_damage").ToFloat();
            }
            if (data.Contains("min_ranged_damage"))
            {
                minRangedDamage = data.GetData("min_ranged_damage").ToFloat();
            }
            if (data.Contains("max_ranged_damage"))
            {
                maxRangedDamage = data.GetData("max_ranged_damage").ToFloat();
            }
            if (data.Contains("attack_range"))
            {
                attackRange = data.GetData("attack_range").ToFloat();
            }
            if (data.Contains("crit_chance"))
            {
                critChance = data.GetData("crit_chance").ToFloat();
            }
            if (data.Contains("crit_damage"))
            {
                critDamage = data.GetData("crit_damage").ToFloat();
            }
            // This overload reads regen rate from the key regent_rate, while the dictionary
            // overload reads regen_rate.
            if (data.Contains("regent_rate"))
            {
                regenRate = data.GetData("regent_rate").ToFloat();
            }
        }
    }
}
