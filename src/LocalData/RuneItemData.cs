/*
 * Describes one rune kind: per-star stat arrays, a per-level growth rate, and links to price rows
 * per star and enhancement rows per level, which are set from outside after construction. GetValue
 * picks the array that matches the rune's type, reads the entry for the star count, and scales it
 * by the growth rate raised to the level. The compose, sell, unequip and enhance lookups return
 * null or 0 when the star or level is outside the linked list or no list has been set. Callers
 * must therefore set the lists with SetRuneCompose and SetRuneEnhance first.
 */
using System.Collections.Generic;
using LocalData;
using UnityEngine;

namespace LocalData
{
    public class RuneItemData : BaseItemData
    {
        /// <summary>
        /// Each array holds one value per star count, indexed from 0. Only the array that matches
        /// RuneType is ever read, through GetValueFromStar.
        /// </summary>
        private float[] damage;
        private float[] armor;
        private float[] resistance;
        private float[] health;
        private float[] attackSpeed;
        private float[] critChance;
        private float[] critDamage;
        private float[] life_steal;
        /// <summary>
        /// Stored as a fraction after the column is divided by 100, and used as the per-level
        /// growth rate.
        /// </summary>
        private float upgradeChance;
        private float numberBonus;
        private float bonusChance;
        /// <summary>
        /// is_ratio and is_apply_base are read as ints and exposed as true when above 0.
        /// </summary>
        private int is_ratio;
        private int is_apply_base;

        private List<RunePrice> price;
        private List<RuneEnhanceItemData> enhance;

        public RuneItemData(Dictionary<string, string> data)
        {
            ParseData(data);
        }

        /// <summary>
        /// tỉ lệ mỗi lần upgrade level rune lên
        /// </summary>
        public float UpgradeChange
        {
            get { return upgradeChance; }
        }

        /// <summary>
        /// khi nâng sao rune, bonus thêm upgrade_chance bao nhiêu
        /// </summary>
        public float NumberBonus
        {
            get { return numberBonus; }
        }

        /// <summary>
        /// Khi nâng sao bao nhiêu thì được nâng cấp bao nhiêu
        /// </summary>
        public float BonusChance
        {
            get { return bonusChance; }
        }

        public bool IsRatio
        {
            get { return is_ratio > 0; }
        }

        public bool IsApplyBase
        {
            get { return is_apply_base > 0; }
        }

        private float Damage(int star)
        {
            return GetValue(damage, star);
        }

        private float Armor(int star)
        {
            return GetValue(armor, star);
        }

        private float Resistance(int star)
        {
            return GetValue(resistance, star);
        }

        private float Health(int star)
        {
            return GetValue(health, star);
        }

        private float AttackSpeed(int star)
        {
            return GetValue(attackSpeed, star);
        }

        private float CritChance(int star)
        {
            return GetValue(critChance, star);
        }

        private float CritDamage(int star)
        {
            return GetValue(critDamage, star);
        }

        private float LifeSteal(int star)
        {
            return GetValue(life_steal, star);
        }

        public RuneType RuneType
        {
            // The rune's kind is the row id cast to RuneType, so the row id decides which stat
            // array GetValue reads.
            get { return (RuneType)id; }
        }

        /// <summary>
        /// Bounds-checked lookup: a null array, a negative index or an index past the end all give
        /// 0.
        /// </summary>
        private float GetValue(float[] arr, int index)
        {
            if (arr != null && index >= 0 && index < arr.Length)
            {
                return arr[index];
            }
            return 0;
        }

        //int star, int level
        public float GetValue(int star, int level)
        {
            // Worked case with is_ratio 0: a Power rune with damage "5@8@12" at star 2 reads 12.
            // With upgrade_chance 10, level 2 multiplies it by 1.1 squared, giving about 14.52.
            float valueStar = GetValueFromStar(star);
            return GetValueFromLevel(valueStar, level);
        }

        private float GetValueFromStar(int star)
        {
            float value = 0f;

            // RuneType values without a case here give 0, the same as None.
            switch (RuneType)
            {
                case RuneType.Power:

                    value = Damage(star);

                    break;

                case RuneType.Guard:
                    value = Armor(star);
                    break;

                case RuneType.Endure:

                    value = Resistance(star);
                    break;

                case RuneType.Viality:

                    value = Health(star);
                    break;

                case RuneType.Violent:

                    value = AttackSpeed(star);

                    break;

                case RuneType.Fatal:

                    value = CritChance(star);
                    break;

                case RuneType.Rage:

                    value = CritDamage(star);
                    break;

                case RuneType.LifeSteal:

                    value = LifeSteal(star);
                    break;

                case RuneType.None:

                    value = 0;
                    break;
            }

            return value;
        }

        private float GetValueFromLevel(float valueStar, int level)
        {
            // With upgradeChance 0.1, level 0 gives a factor of 1 and level 3 gives 1.1³ ≈ 1.331.
            // A negative level shrinks the value, for example level -1 gives about 0.909.
            float multiply = 1f + upgradeChance;
            float percentPower = Mathf.Pow(multiply, level);

            return valueStar * percentPower;
        }

        /// <summary>
        /// Stores the caller's list reference as is, so later changes to that list show through the
        /// compose, sell and unequip lookups.
        /// </summary>
        public void SetRuneCompose(List<RunePrice> price)
        {
            this.price = price;
        }

        private RunePrice GetRuneCompose(int star)
        {
            if (price != null && star >= 0 && star < price.Count)
            {
                return price[star];
            }
            return null;
        }

        /// <summary>
        /// Enhancement rows are indexed by rune level, while compose rows are indexed by star
        /// count.
        /// </summary>
        private RuneEnhanceItemData GetRuneEnhance(int level)
        {
            if (enhance != null && level >= 0 && level < enhance.Count)
            {
                return enhance[level];
            }
            return null;
        }

        public void SetRuneEnhance(List<RuneEnhanceItemData> enhance)
        {
            this.enhance = enhance;
        }

        public RewardItemData GetComposeSpentItem(int star)
        {
            var runePrice = GetRuneCompose(star);
            if (runePrice != null)
            {
                return runePrice.GetComposeSpentItem();
            }
            return null;
        }

        /// <summary>
        /// The level picks the enhancement row and the star picks the price inside it. A level in
        /// range with a star outside that row's prices gives an item with quantity 0 rather than
        /// null.
        /// </summary>
        public RewardItemData GetEnhanceSpentItem(int star, int level)
        {
            var enh = GetRuneEnhance(level);
            if (enh != null)
            {
                return enh.GetEnhanceSpentItem(star);
            }
            return null;
        }

        /// <summary>
        /// The success chance comes from the row for the given level, and is 0 when no row exists
        /// for that level.
        /// </summary>
        public float GetChanceRate(int level)
        {
            var enh = GetRuneEnhance(level);
            if (enh != null)
            {
                return enh.Chance;
            }
            return 0f;
        }

        public int GetSellPrice(int star, int level)
        {
            var price = GetRuneCompose(star);
            if (price != null)
            {
                return price.SellPrice;
            }
            return 0;
        }

        public RewardItem GetUnEquipRequireItem(int star)
        {
            var runePrice = GetRuneCompose(star);
            if (runePrice != null)
            {
                return runePrice.GetUnEquipRequireItem();
            }
            return null;
        }

        /// <summary>
        /// Quantity is the star's sell price plus the level, so a sell price of 40 at level 2 gives
        /// 42.
        /// </summary>
        public RewardItemData GetSellReward(int star, int level)
        {
            var runePrice = GetRuneCompose(star);
            if (runePrice != null)
            {
                return runePrice.GetSellReward(level);
            }
            return null;
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
            {
                return;
            }

            #region PARSE COMMON DATA

            // is_ratio must be parsed before the stat arrays, because each ParseArray call reads
            // IsRatio. With the order reversed, percentages on a new object would be kept
            // undivided.
            if (data.ContainsKey("is_ratio"))
            {
                is_ratio = int.Parse(data["is_ratio"]);
            }

            if (data.ContainsKey("is_apply_base"))
            {
                is_apply_base = int.Parse(data["is_apply_base"]);
            }

            if (data.ContainsKey("damage"))
            {
                damage = ParseArray(data["damage"], IsRatio);
            }

            if (data.ContainsKey("life_steal"))
            {
                life_steal = ParseArray(data["life_steal"], IsRatio);
            }

            if (data.ContainsKey("health"))
            {
                health = ParseArray(data["health"], IsRatio);
            }

            if (data.ContainsKey("attack_speed"))
            {
                attackSpeed = ParseArray(data["attack_speed"], IsRatio);
            }

            if (data.ContainsKey("armor"))
            {
                armor = ParseArray(data["armor"], IsRatio);
            }

            if (data.ContainsKey("resistance"))
            {
                resistance = ParseArray(data["resistance"], IsRatio);
            }

            if (data.ContainsKey("crit_chance"))
            {
                critChance = ParseArray(data["crit_chance"], IsRatio);
            }

            if (data.ContainsKey("crit_damage"))
            {
                critDamage = ParseArray(data["crit_damage"], IsRatio);
            }

            //upgrade_chance
            if (data.ContainsKey("upgrade_chance"))
            {
                // An "upgrade_chance" of 10 becomes 0.1 here, which GetValueFromLevel turns into a
                // factor of 1.1 per level.
                upgradeChance = float.Parse(data["upgrade_chance"]) / 100f;
            }

            //number_bonus
            if (data.ContainsKey("number_bonus"))
            {
                numberBonus = float.Parse(data["number_bonus"]);
            }

            //bonus_chance
            if (data.ContainsKey("bonus_chance"))
            {
                // bonus_chance is also divided by 100, while number_bonus is kept as given.
                bonusChance = float.Parse(data["bonus_chance"]) / 100f;
            }

            #endregion
        }

        private float[] ParseArray(string stringValue, bool isRatio = false)
        {
            float[] values = null;
            if (!string.IsNullOrEmpty(stringValue))
            {
                string[] strValues = stringValue.Split('@');

                values = new float[strValues.Length];
                for (int i = 0; i < strValues.Length; i++)
                {
                    values[i] = float.Parse(strValues[i]);

                    if (isRatio)
                    {
                        values[i] = values[i] / 100f;
                    }
                }
            }

            return values;
        }
    }
}
