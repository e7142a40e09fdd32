/*
 * Computes a hero's effective stats from four layers (per-level growth, passive upgrades, equipped
 * runes and rune set bonuses) and caches each layer so repeated reads do no work. UpdateCacheData
 * must run before any GetTotal* call. It fills listCache, rebuilds only the layers whose inputs
 * changed, and then sums them into the Total entry that every getter reads. ParseData loads the
 * hero-only stats on top of the unit stats and rescales the crit values. SetUpgradeLevelData and
 * SetSkillsData attach the growth and skill tables from outside. BaseHeroCacheData is the flat
 * record that each layer and the total are stored in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data;

namespace LocalData
{
    public class BaseHeroData : BaseUnitData
    {
        float exp_up_level;
        float distance_attack;
        float time_revive;
        float time_cooldown_regent_rate;
        float detect_range;
        float move_speed_fast;
        float life_steal;

        /// <summary>
        /// Per-level growth table. GetBaseLevel multiplies each of its stats by the hero level and
        /// adds the result to the hero's own stat.
        /// </summary>
        BaseHeroData upgradeLevelData;
        UpgradeBaseHeroData upgradePassiveData;
        List<SkillAllLevelData> skillsData;

        BaseHeroData runeData;

        /// <summary>
        /// Indexed by CacheType: Total at 0, then Base, Upgrade, Rune and RuneBonus. It stays null
        /// until the first UpdateCacheData, so every GetTotal* getter throws a
        /// NullReferenceException if called before then.
        /// </summary>
        List<BaseHeroCacheData> listCache;

        public float Exp_up_level {
            get {
                return exp_up_level;
            }
        }

        public float Distance_attack {
            get {
                return distance_attack;
            }
        }

        public float Timerevive {
            get {
                return time_revive;
            }
        }

        public float TimeCooldownRegentRate {
            get {
                return time_cooldown_regent_rate;
            }
        }

        public float DetectRange {
            get {
                return detect_range;
            }
        }

        public float MoveSpeedFast {
            get {
                return move_speed_fast;
            }
        }

        public float LifeSteal {
            get {
                return life_steal;
            }
        }

        /// <summary>
        /// The values double as listCache indexes. GetTotalValue starts its loops at 1 so the Total
        /// slot is never added into itself, and UpdateCacheData sizes the list to five so every
        /// value has a slot.
        /// </summary>
        public enum CacheType
        {
            Total = 0,
            Base,
            Upgrade,
            Rune,
            RuneBonus,
        }

        /// <summary>
        /// If no table was set, this falls back to an empty BaseHeroData whose stats are zero. A
        /// hero with no growth table then gets no per-level increase instead of a null error.
        /// </summary>
        public BaseHeroData UpgradeLevelData {
            get {
                if (upgradeLevelData == null) {
                    upgradeLevelData = new BaseHeroData();
                }
                return upgradeLevelData;
            }
        }

        /// <summary>
        /// Resolved only once. The first read casts the inherited UpgradeUnitData to the hero type,
        /// or creates an empty one if it is not that type, and keeps the result. SetUpgradeUnitData
        /// must therefore be called before the first read to have any effect here.
        /// </summary>
        public UpgradeBaseHeroData UpgradePassiveData {
            get {
                if (upgradePassiveData == null) {
                    upgradePassiveData = UpgradeUnitData as UpgradeBaseHeroData;
                    if (upgradePassiveData == null) {
                        upgradePassiveData = new UpgradeBaseHeroData();
                    }
                }
                return upgradePassiveData;
            }
        }

        /// <summary>
        /// The -1 and null seeds differ from any real level or rune key, so the first
        /// UpdateCacheData call always rebuilds every part.
        /// </summary>
        int levelCache = -1;
        int levelUpgradeCache = -1;
        string runeCache = null;

        /// <summary>
        /// The level arguments are not used. The value comes from the Total entry built by the last
        /// UpdateCacheData, so callers must refresh the cache whenever the level, the upgrade level
        /// or the runes change.
        /// </summary>
        public override float GetTotalHealth(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].Health;
        }

        public override float GetTotalArmor(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].Armor;
        }

        public override float GetTotalResistance(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].Resistance;
        }

        /// <summary>
        /// This is the base revive time minus every bonus layer, as combined in GetTotalValue.
        /// </summary>
        public float GetTotalTimeRevive(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].TimeRevive;
        }

        public override float GetTotalMaxDamage(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].MaxDamage;
        }

        public override float GetTotalMinDamage(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].MinDamage;
        }

        public override float GetTotalMinRangeDamage(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].MinRangedDamage;
        }

        public override float GetTotalMaxRangeDamage(int levelHero, int levelUpgradePassive)
        {
            return listCache[(int)CacheType.Total].MaxRangedDamage;
        }

        public override float GetTotalMoveSpeed(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].MoveSpeed;
        }

        /// <summary>
        /// Already scaled down by the upgrade and rune percentages in GetTotalValue, so it is not a
        /// plain sum of the layers.
        /// </summary>
        public override float GetTotalAttackSpeed(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].AttackSpeed;
        }

        /// <summary>
        /// Zero when the hero's own AttackRange is not positive, because GetTotalValue skips the
        /// range layers in that case.
        /// </summary>
        public override float GetTotalAttackRange(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].AttackRange;
        }

        /// <summary>
        /// A fraction, because ParseData divides the sheet percentage by 100.
        /// </summary>
        public override float GetTotalCritChance(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].CritChance;
        }

        public override float GetTotalCritDamage(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].CritDamage;
        }

        public override float GetTotalRegentRate(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].RegenRate;
        }

        /// <summary>
        /// Stays zero unless the hero's own MoveSpeedFast is positive.
        /// </summary>
        public float GetTotalMoveSpeedFast(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].MoveSpeedFast;
        }

        public float GetTotalLifeSteal(int levelHero, int levelUpgradePassive = 0)
        {
            return listCache[(int)CacheType.Total].LifeSteal;
        }

        /// <summary>
        /// The unit parser reads the shared stats first. Any hero-only key that is missing keeps
        /// its previous value.
        /// </summary>
        public override void ParseData(ImportedDataContainer data)
        {
            base.ParseData(data);
            if (data == null) {
                return;
            }

            if (data.Contains("exp_up_level")) {
                exp_up_level = data.GetData("exp_up_level").ToFloat();
            }

            if (data.Contains("time_revive")) {
                time_revive = data.GetData("time_revive").ToFloat();
            }
            if (data.Contains("time_cooldown_regent_rate")) {
                time_cooldown_regent_rate = data.GetData("time_cooldown_regent_rate").ToFloat();
            }
            if (data.Contains("detect_range")) {
                detect_range = data.GetData("detect_range").ToFloat();
            }
            if (data.Contains("move_speed_fast")) {
                move_speed_fast = data.GetData("move_speed_fast").ToFloat();
            }
            if (data.Contains("life_steal")) {
                life_steal = data.GetData("life_steal").ToFloat();
            }

            // The sheet gives crit values as percentages. For example, crit_chance 25 becomes 0.25
            // and crit_damage 150 becomes 1.5, and every later layer adds to these fractions.
            critChance /= 100;
            critDamage /= 100;
        }

        public void SetUpgradeLevelData(BaseHeroData upgradeData)
        {
            upgradeLevelData = upgradeData;
        }

        public void SetSkillsData(List<SkillAllLevelData> skillsData)
        {
            this.skillsData = skillsData;
        }

        /// <summary>
        /// Returns null when no skill list was set or the index is negative or past the end, so
        /// callers must check the result.
        /// </summary>
        public SkillAllLevelData GetSkill(int index)
        {
            if (skillsData != null) {
                if (index < skillsData.Count && index >= 0) {
                    return skillsData[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Derived from the level alone, not from the exp_up_level field. Level 1 gives 2 × 2^4 =
        /// 32 and level 3 gives 2 × 4^4 = 512.
        /// </summary>
        public float GetExpUpLevel(int level)
        {
            if (level <= 0) { //level 0 hero not exp
                return 0;
            }
            return 2f * Mathf.Pow(level + 1, 4);
        }

        void UpdateRuneData(List<Data.RuneItem> list)
        {
            if (list == null) {
                return;
            }
        }

        #region CacheData
        /// <summary>
        /// Generate option cacheData
        /// </summary>
        private bool CheckUpdateBaseLevel(int levelHero)
        {
            // Stores the new level at the same moment it reports a change, so a second call with
            // the same level returns false. The caller must rebuild the Base entry whenever this
            // returns true.
            if (levelCache != levelHero) {
                levelCache = levelHero;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Growth is linear: each stat is the hero's own value plus the growth stat times the
        /// level. For example, Health 500 with growth 50 at level 3 gives 500 + 50 × 3 = 650, and
        /// level 0 gives the bare stats.
        /// </summary>
        private BaseHeroCacheData GetBaseLevel(int levelHero)
        {
            return new BaseHeroCacheData() {
                Health = (this.Health + this.UpgradeLevelData.Health * levelHero),
                Armor = (this.Armor + this.UpgradeLevelData.Armor * levelHero),
                Resistance = (this.Resistance + this.UpgradeLevelData.Resistance * levelHero),
                TimeRevive = (this.Timerevive + this.UpgradeLevelData.Timerevive * levelHero),
                MaxDamage = (this.MaxDamage + this.UpgradeLevelData.MaxDamage * levelHero),
                MinDamage = (this.MinDamage + this.UpgradeLevelData.MinDamage * levelHero),
                MinRangedDamage = (this.MinRangedDamage + this.UpgradeLevelData.MinRangedDamage * levelHero),
                MaxRangedDamage = (this.MaxRangedDamage + this.UpgradeLevelData.MaxRangedDamage * levelHero),
                MoveSpeed = (this.MoveSpeed + this.UpgradeLevelData.MoveSpeed * levelHero),
                AttackSpeed = (this.AttackSpeed + this.UpgradeLevelData.AttackSpeed * levelHero),
                AttackRange = (this.AttackRange + this.UpgradeLevelData.AttackRange * levelHero),
                CritChance = (this.CritChance + this.UpgradeLevelData.CritChance * levelHero),
                CritDamage = (this.CritDamage + this.UpgradeLevelData.CritDamage * levelHero),
                RegenRate = (this.RegenRate + this.UpgradeLevelData.RegenRate * levelHero),
                LifeSteal = (this.LifeSteal + this.UpgradeLevelData.LifeSteal * levelHero),
                MoveSpeedFast = (this.MoveSpeedFast + this.UpgradeLevelData.MoveSpeedFast * levelHero)
            };
        }

        /// <summary>
        /// Generate upgrade unit cacheData
        /// </summary>
        private bool CheckUpdateUpgrade(int levelUpgrade)
        {
            // Watches only the upgrade level. A hero level change still reaches this layer because
            // UpdateCacheData resets levelUpgradeCache to -1.
            if (levelUpgradeCache != levelUpgrade) {
                levelUpgradeCache = levelUpgrade;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the passive upgrade table for each bonus at the given hero and upgrade levels.
        /// GetTotalValue adds most of these to the Base layer, but applies attack speed as a
        /// divisor and revive time as a reduction.
        /// </summary>
        private BaseHeroCacheData GetUpgradeValue(int levelHero, int levelUpgradePassive)
        {
            BaseHeroCacheData data = new BaseHeroCacheData();

            data.Health = UpgradePassiveData.GetHealthBonus(levelHero, levelUpgradePassive);
            // Armor and Resistance come from the same bonus getter, so both receive the same
            // amount.
            data.Armor = UpgradePassiveData.GetArmorResistanceBonus(levelHero, levelUpgradePassive);
            data.Resistance = UpgradePassiveData.GetArmorResistanceBonus(levelHero, levelUpgradePassive);
            data.TimeRevive = UpgradePassiveData.GetTimeReviveBonus(levelHero, levelUpgradePassive);
            float damageBonus = UpgradePassiveData.GetDamageBonus(levelHero, levelUpgradePassive); // == base ad
            // One damage bonus feeds all four damage fields, melee and ranged alike.
            data.MinDamage = data.MaxDamage = data.MinRangedDamage = data.MaxRangedDamage = damageBonus;
            data.MoveSpeed = UpgradePassiveData.GetMoveSpeedBonus(levelHero, levelUpgradePassive);
            data.AttackSpeed = UpgradePassiveData.GetAttackSpeedBonus(levelHero, levelUpgradePassive);
            data.AttackRange = UpgradePassiveData.GetAttackRangeBonus(levelHero, levelUpgradePassive);
            data.CritChance = UpgradePassiveData.GetCritChanceBonus(levelHero, levelUpgradePassive);
            data.CritDamage = UpgradePassiveData.GetCritDamageBonus(levelHero, levelUpgradePassive);
            data.RegenRate = UpgradePassiveData.GetRegentRateBonus(levelHero, levelUpgradePassive);

            data.MoveSpeedFast = UpgradePassiveData.GetMoveSpeedFastBonus(levelHero, levelUpgradePassive);
            data.LifeSteal = UpgradePassiveData.GetLifeStealBonus(levelHero, levelUpgradePassive);

            return data;
        }

        /// <summary>
        /// Generate Rune data cache data
        /// </summary>
        bool CheckUpdateRune(List<Data.RuneItem> list)
        {
            // Builds a key from the rune count and each rune's id, level and star, in list order.
            // Two runes might give "2|3_1_2|5_0_1", and the same runes in another order give a
            // different key and so trigger a rebuild. A null list and an empty list also give
            // different keys.
            string runeCacheTemp = string.Empty;
            if (list != null) {
                runeCacheTemp += list.Count;
                for (int i = 0; i < list.Count; i++) {
                    var item = list[i];
                    runeCacheTemp += ("|" + item.Id + "_" + item.Level + "_" + item.Star);
                }
            }

            if (runeCache != runeCacheTemp) {
                runeCache = runeCacheTemp;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sums every equipped rune's effect into one record. Ratio runes read the Base entry, so
        /// this must run after the Base layer is current, which the order in UpdateCacheData
        /// ensures.
        /// </summary>
        BaseHeroCacheData GetRuneValue(List<Data.RuneItem> list)
        {
            BaseHeroCacheData runeData = new BaseHeroCacheData();
            List<RuneItemData> listAllRune = Data.BaseData.Instance.GetAllLocalData<RuneItemData>(LocalDataType.RuneItem);
            if (list != null) {
                for (int i = 0; i < list.Count; i++) {
                    var rune = list[i];
                    // The rune id is used as a position in the rune table list, so ids must match
                    // list positions. An id outside the list throws.
                    var baseLocal = listAllRune[rune.Id];
                    // The rune's strength comes from the table row and depends on the rune's star
                    // and level.
                    float value = baseLocal.GetValue(rune.Star, rune.Level);
                    SetBonusRuneValue(runeData, listCache[(int)CacheType.Base], value, rune.RuneType, baseLocal.IsRatio, baseLocal.IsApplyBase);
                }
            }

            return runeData;
        }

        /// <summary>
        /// Turns one set bonus into stat gains. It always treats the bonus as a ratio and scales it
        /// by the Base entry when the bonus row asks for that. baseRune is only checked for null,
        /// and any null argument yields an all-zero record.
        /// </summary>
        BaseHeroCacheData GetRuneBonusValue(RuneItemData runeBonus, BaseHeroCacheData baseValue, BaseHeroCacheData baseRune)
        {
            BaseHeroCacheData runeDataBonusTemp = new BaseHeroCacheData();
            if (runeBonus != null && baseValue != null && baseRune != null) {
                float value = runeBonus.BonusChance;
                RuneType runeType = runeBonus.RuneType;
                SetBonusRuneValue(runeDataBonusTemp, baseValue, value, runeType, true, runeBonus.IsApplyBase);
            }
            return runeDataBonusTemp;
        }

        /// <summary>
        /// Adds to data in place, so several runes build up in one record. Flat runes add value as
        /// it is. Ratio runes with isApplyBase add value times the matching base stat; for example,
        /// Guard with base armor 40 and value 0.1 adds 4. Ratio runes without isApplyBase add value
        /// as it is. A zero value or a null base changes nothing.
        /// </summary>
        private void SetBonusRuneValue(BaseHeroCacheData data, BaseHeroCacheData baseValue, float value, RuneType runeType, bool isRatio, bool isApplyBase)
        {
            if (value == 0 || baseValue == null) {
                return;
            }
            switch (runeType) {
            case RuneType.Power:
                if (isRatio == false) {
                    data.MinDamage += value;
                    data.MaxDamage += value;
                    data.MinRangedDamage += value;
                    data.MaxRangedDamage += value;
                } else {
                    if (isApplyBase) {
                        data.MinDamage += baseValue.MinDamage * value;
                        data.MaxDamage += baseValue.MaxDamage * value;
                        data.MinRangedDamage += baseValue.MinRangedDamage * value;
                        data.MaxRangedDamage += baseValue.MaxRangedDamage * value;
                    } else {
                        data.MinDamage += value;
                        data.MaxDamage += value;
                        data.MinRangedDamage += value;
                        data.MaxRangedDamage += value;
                    }
                }
                break;
            case RuneType.Guard:
                if (isRatio == false) {
                    data.Armor += value;
                } else {
                    if (isApplyBase) {
                        data.Armor += baseValue.Armor * value;
                    } else {
                        data.Armor += value;
                    }
                }
                break;
            case RuneType.Endure:
                if (isRatio == false) {
                    data.Resistance += value;
                } else {
                    if (isApplyBase) {
                        data.Resistance += baseValue.Resistance * value;
                    } else {
                        data.Resistance += value;
                    }
                }
                break;
            case RuneType.Viality:
                if (isRatio == false) {
                    data.Health += value;
                } else {
                    if (isApplyBase) {
                        data.Health += baseValue.Health * value;
                    } else {
                        data.Health += value;
                    }
                }
                break;
            case RuneType.Violent:
                if (isRatio == false) {
                    data.AttackSpeed += value;
                } else {
                    if (isApplyBase) {
                        data.AttackSpeed += value;
                    } else {
                        data.AttackSpeed += value;
                    }
                }
                break;
            case RuneType.Fatal:
                if (isRatio == false) {
                    data.CritChance += value;
                } else {
                    if (isApplyBase) {
                        data.CritChance += baseValue.CritChance * value;
                    } else {
                        data.CritChance += value;
                    }
                }
                break;
            case RuneType.Rage:
                if (isRatio == false) {
                    data.CritDamage += value;
                } else {
                    if (isApplyBase) {
                        data.CritDamage += value * baseValue.CritDamage;
                    } else {
                        data.CritDamage += value;
                    }
                }
                break;
            case RuneType.LifeSteal:
                if (isRatio == false) {
                    data.LifeSteal += value;
                } else {
                    if (isApplyBase) {
                        data.LifeSteal += value * baseValue.LifeSteal; //rune added take % of base
                    } else {
                        data.LifeSteal += value;
                    }
                }
                break;
            // Unknown rune types add nothing.
            case RuneType.None:
            default:
                break;
            }
        }

        /// <summary>
        /// Combines the four layers into the Total record. Most stats are a straight sum of Base,
        /// Upgrade, Rune and RuneBonus. Attack speed and revive time follow their own rules below,
        /// and the range-only stats depend on the hero's own values.
        /// </summary>
        BaseHeroCacheData GetTotalValue()
        {
            BaseHeroCacheData baseBonus = listCache[(int)CacheType.Base];
            BaseHeroCacheData upgrade = listCache[(int)CacheType.Upgrade];
            BaseHeroCacheData rune = listCache[(int)CacheType.Rune];
            BaseHeroCacheData runeBonus = listCache[(int)CacheType.RuneBonus];

            BaseHeroCacheData result = new BaseHeroCacheData();

            // Starting at 1 skips the Total slot at index 0.
            for (int i = 1; i < listCache.Count; i++) {
                result.Health += listCache[i].Health;
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.MoveSpeed += listCache[i].MoveSpeed;
            }

            // Only the base attack speed is kept, and it is divided by one plus the summed bonus
            // percentages. For example, base 1.2 with upgrade, rune and set bonuses of 0.1 each
            // gives 1.2 / 1.3 ≈ 0.92, so larger bonuses produce a smaller number.
            result.AttackSpeed += baseBonus.AttackSpeed;
            float percent = upgrade.AttackSpeed;
            percent += rune.AttackSpeed;
            percent += runeBonus.AttackSpeed;
            result.AttackSpeed *= (1 / (1 + percent));

            for (int i = 1; i < listCache.Count; i++) {
                result.Armor += listCache[i].Armor;
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.Resistance += listCache[i].Resistance;
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.MaxDamage += listCache[i].MaxDamage;
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.MinDamage += listCache[i].MinDamage;
            }

            // A hero whose own AttackRange is not positive keeps zero ranged damage and zero
            // range, even if a layer carries a value.
            if (AttackRange > 0) {
                for (int i = 1; i < listCache.Count; i++) {
                    result.MaxRangedDamage += listCache[i].MaxRangedDamage;
                }
            }

            if (AttackRange > 0) {
                for (int i = 1; i < listCache.Count; i++) {
                    result.MinRangedDamage += listCache[i].MinRangedDamage;
                }
            }

            if (AttackRange > 0) {
                for (int i = 1; i < listCache.Count; i++) {
                    result.AttackRange += listCache[i].AttackRange;
                }
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.CritChance += listCache[i].CritChance;
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.CritDamage += listCache[i].CritDamage;
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.RegenRate += listCache[i].RegenRate;
            }

            // Revive time starts from the Base value and each bonus layer subtracts from it. For
            // example, base 30 with an upgrade bonus of 5 and a rune bonus of 2 gives 23.
            result.TimeRevive += baseBonus.TimeRevive;
            result.TimeRevive -= upgrade.TimeRevive;
            result.TimeRevive -= rune.TimeRevive;
            result.TimeRevive -= runeBonus.TimeRevive;

            // Only heroes with a positive MoveSpeedFast of their own get this stat.
            if (MoveSpeedFast > 0) {
                for (int i = 1; i < listCache.Count; i++) {
                    result.MoveSpeedFast += listCache[i].MoveSpeedFast;
                }
            }

            for (int i = 1; i < listCache.Count; i++) {
                result.LifeSteal += listCache[i].LifeSteal;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds only the parts whose inputs changed, then recomputes Total when any part
        /// changed.
        /// </summary>
        public void UpdateCacheData(int levelHero, int levelUpgrade, List<Data.RuneItem> listRune)
        {
            // There are five slots, one for each CacheType value. A list that is missing or too
            // short is replaced with zeroed records.
            int max = 5;
            if (listCache == null || listCache.Count < max) {
                listCache = new List<BaseHeroCacheData>();
                for (int i = 0; i < max; i++) {
                    listCache.Add(new BaseHeroCacheData());
                }
            }

            // Layers are checked in dependency order: Base first, then Upgrade and Rune, which
            // read Base. This lets the resets below take effect within the same call.
            bool isDirty = false;
            if (CheckUpdateBaseLevel(levelHero)) {
                Log.Info("[CacheHero] Cache base value");
                isDirty = true;
                listCache[(int)CacheType.Base] = GetBaseLevel(levelHero);
                // Rune ratios depend on the Base entry and the passive values on the level, so a
                // level change forces the upgrade and rune parts to rebuild below.
                levelUpgradeCache = -1;
                runeCache = null;
            }

            // This layer also depends on the hero level, so it would be stale after a level change
            // if the reset above did not force a rebuild.
            if (CheckUpdateUpgrade(levelUpgrade)) {
                Log.Info("[CacheHero] Cache upgrade value");
                isDirty = true;
                listCache[(int)CacheType.Upgrade] = GetUpgradeValue(levelHero, levelUpgrade);
            }

            if (CheckUpdateRune(listRune)) {
                Log.Info("[CacheHero] Cache rune value");
                isDirty = true;
                // Set bonuses are looked up from the user's rune data for the whole equipped list.
                RuneData runeData = BaseUser.Instance.AssetsoryData.RuneData;
                listCache[(int)CacheType.Rune] = GetRuneValue(listRune);
                // Stays all zero when no set bonus applies, so an old bonus never lingers after
                // the runes change.
                BaseHeroCacheData runeDataBonus = new BaseHeroCacheData();
                var listRuneBonus = runeData.GetBonusRate(listRune);
                if (listRuneBonus != null) {
                    List<BaseHeroCacheData> listBonusTemp = new List<BaseHeroCacheData>();
                    for (int i = 0; i < listRuneBonus.Count; i++) {
                        // Each bonus is scaled by the Base entry that is current for this call.
                        BaseHeroCacheData data = GetRuneBonusValue(listRuneBonus[i], listCache[(int)CacheType.Base], listCache[(int)CacheType.Rune]);
                        listBonusTemp.Add(data);
                    }
                    // Bonuses from several sets are added together.
                    runeDataBonus = ComposeData(listBonusTemp);

                }
                listCache[(int)CacheType.RuneBonus] = runeDataBonus;
            }

            // When no layer changed, the stored Total is kept as it is.
            if (isDirty) {
                listCache[(int)CacheType.Total] = GetTotalValue();
            }
        }

        /// <summary>
        /// Adds the records field by field. Null entries are skipped, and a null list gives an
        /// all-zero record.
        /// </summary>
        BaseHeroCacheData ComposeData(List<BaseHeroCacheData> listCompose)
        {
            BaseHeroCacheData baseHeroCacheData = new BaseHeroCacheData();
            if (listCompose == null)
                return baseHeroCacheData;
            int total = listCompose.Count;
            for (int i = 0; i < listCompose.Count; i++) {
                if (listCompose[i] == null)
                    continue;
                baseHeroCacheData.Health += listCompose[i].Health;
                baseHeroCacheData.MoveSpeed += listCompose[i].MoveSpeed;
                baseHeroCacheData.AttackSpeed += listCompose[i].AttackSpeed;
                baseHeroCacheData.Armor += listCompose[i].Armor;
                baseHeroCacheData.Resistance += listCompose[i].Resistance;
                baseHeroCacheData.MaxDamage += listCompose[i].MaxDamage;
                baseHeroCacheData.MinDamage += listCompose[i].MinDamage;
                baseHeroCacheData.MaxRangedDamage += listCompose[i].MaxRangedDamage;
                baseHeroCacheData.MinRangedDamage += listCompose[i].MinRangedDamage;
                baseHeroCacheData.AttackRange += listCompose[i].AttackRange;
                baseHeroCacheData.CritChance += listCompose[i].CritChance;
                baseHeroCacheData.CritDamage += listCompose[i].CritDamage;
                baseHeroCacheData.RegenRate += listCompose[i].RegenRate;
                baseHeroCacheData.TimeRevive += listCompose[i].TimeRevive;
                baseHeroCacheData.MoveSpeedFast += listCompose[i].MoveSpeedFast;
                baseHeroCacheData.LifeSteal += listCompose[i].LifeSteal;
            }

            return baseHeroCacheData;
        }

        #endregion
    }

    /// <summary>
    /// A plain stat record with public fields. A new instance is all zero, which makes it the
    /// neutral starting point for every sum above.
    /// </summary>
    public class BaseHeroCacheData
    {
        int Id;
        public float Health;
        public float MoveSpeed;
        public float AttackSpeed;
        public float Armor;
        public float Resistance;
        public float MaxDamage;
        public float MinDamage;
        public float MaxRangedDamage;
        public float MinRangedDamage;
        public float AttackRange;
        public float CritChance;
        public float CritDamage;
        public float RegenRate;
        public float TimeRevive;
        public float MoveSpeedFast;
        public float LifeSteal;
    }
}
