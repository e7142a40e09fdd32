/*
 * Tracks rune inventory in two places: a bag list and per-hero lists of equipped runes, along with
 * the bag's capacity limit. Runes move between the two through private helpers. These helpers set
 * or reset each rune's HeroId and SlotIndex and set IsLoadData to false after a change. HeroId -1
 * marks a rune as being in the bag, and GetNumberOfSet relies on that marker. Composing upgrades
 * the first rune in place and removes the rest from the bag. GetBonusRate and RuneItem.Enhance
 * read their thresholds and rates from config.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LocalData;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    public class RuneData : IChildrenData
    {
        /// <summary>
        /// Hero id mapped to that hero's equipped runes; saved under the JSON key "0".
        /// </summary>
        [JsonProperty("0")]
        Dictionary<int, RuneHeroItem> heroRunes;

        /// <summary>
        /// Runes in the bag, meaning those not equipped; saved under the JSON key "1".
        /// </summary>
        [JsonProperty("1")]
        List<RuneItem> runes;

        /// <summary>
        /// Bag capacity; saved under the JSON key "2".
        /// </summary>
        [JsonProperty("2")]
        int limitNumber;

        /// <summary>
        /// Not serialized. Each private mutator below sets it to false, and no code here sets it to
        /// true.
        /// </summary>
        [JsonIgnore]
        public bool IsLoadData;

        /// <summary>
        /// Creates the dictionary on first access, so callers never see null.
        /// </summary>
        [JsonIgnore]
        Dictionary<int, RuneHeroItem> HeroRunes
        {
            get
            {
                if (heroRunes == null) heroRunes = new Dictionary<int, RuneHeroItem>();
                return heroRunes;
            }
        }

        [JsonIgnore]
        List<RuneItem> Runes
        {
            get
            {
                if (runes == null) runes = new List<RuneItem>();
                return runes;
            }
        }

        [JsonIgnore]
        public int LimitNumber
        {
            get { return limitNumber; }
            set { limitNumber = value; }
        }

        /// <summary>
        /// Counts only bag runes, because equipping a rune removes it from the bag.
        /// </summary>
        [JsonIgnore]
        public int NumberBagCurrent
        {
            get
            {
                return Runes.Count;
            }
        }

        /// <summary>
        /// The result starts with data and adds other bag runes whose Id and Star match, stopping
        /// at RuneMaxNumberCompose. With a maximum of 3 and five matching runes in the bag, it
        /// returns data plus the first two matches. Runes are compared by reference, so data itself
        /// is never added twice.
        /// </summary>
        internal List<RuneItem> GetListCompose(RuneItem data)
        {
            if (data == null) return null;
            List<RuneItem> lstCompose = new List<RuneItem>();
            lstCompose.Add(data);

            int maxNumberCompose = BaseData.Instance.config.RuneMaxNumberCompose;

            int id = data.Id;
            int star = data.Star;

            for (int i = 0; i < Runes.Count; i++)
            {
                RuneItem item = Runes[i];
                if (item != data)
                {
                    if (id == item.Id && star == item.Star)
                    {
                        lstCompose.Add(Runes[i]);
                        if (lstCompose.Count >= maxNumberCompose)
                            break;
                    }
                }
            }
            return lstCompose;
        }

        /// <summary>
        /// Goes through GetHeroRunes, so checking a hero that has no entry yet adds an empty entry
        /// for it.
        /// </summary>
        internal bool CheckExistsRuneEquip(int heroId, int slotIndex)
        {
            var runeHeroList = GetHeroRunes(heroId);
            var index = runeHeroList.FindIndex(x => x.SlotIndex == slotIndex);
            return index >= 0;
        }

        /// <summary>
        /// Counts the runes equipped on the same hero whose type matches, including data itself. A
        /// null or unequipped rune (HeroId below 0) returns 1 without counting.
        /// </summary>
        internal int GetNumberOfSet(RuneItem data)
        {
            int number = 0;
            if (data == null || data.HeroId < 0) return 1;
            int heroId = data.HeroId;
            RuneType type = data.RuneType;

            var heroRunesList = GetHeroRunes(heroId);
            if (heroRunesList != null)
            {
                for (int i = 0; i < heroRunesList.Count; i++)
                {
                    RuneItem item = heroRunesList[i];
                    if (item.RuneType == type)
                        number++;
                }
            }
            return number;
        }

        /// <summary>
        /// Takes the loaded object's dictionary and list by reference rather than copying them. A
        /// limit of zero or less falls back to the configured starting limit.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            base.InsertData(data);
            var temp = data as RuneData;
            if (temp == null) return;
            heroRunes = temp.heroRunes;
            runes = temp.runes;
            limitNumber = temp.limitNumber;

            if(LimitNumber <= 0)
            {
                limitNumber = BaseData.Instance.config.RuneFirstLimitNumber;
            }
        }

        public override void InitData()
        {
            base.InitData();
            limitNumber = BaseData.Instance.config.RuneFirstLimitNumber;
        }

        /// <summary>
        /// For an unknown hero, creates and stores an empty entry, so the result is never null. The
        /// returned list is the live one, and changes to it alter the saved data.
        /// </summary>
        public List<RuneItem> GetHeroRunes(int heroId)
        {
            if (HeroRunes.ContainsKey(heroId)) return HeroRunes[heroId].ListRune;
            var heroRune = new RuneHeroItem();
            HeroRunes[heroId] = heroRune;
            return heroRune.ListRune;
        }

        public List<RuneItem> GetRunes()
        {
            return Runes;
        }

        /// <summary>
        /// Routes through AddListRune, which ignores null and resets HeroId and SlotIndex to -1.
        /// </summary>
        public void AddRune(RuneItem rune)
        {
            AddListRune(rune);
        }

        /// <summary>
        /// Removes by reference and, unlike the private helpers, leaves IsLoadData as it is.
        /// </summary>
        public void RemoveRune(RuneItem rune)
        {
            Runes.Remove(rune);
        }

        /// <summary>
        /// Whatever sits in the slot is removed from the hero and returned to the bag; the new
        /// rune then leaves the bag.
        /// </summary>
        public void EquipRune(RuneItem rune, int heroId, int slotIndex)
        {
            // The old rune must be found before RemoveHeroRune runs, otherwise it could not be
            // returned to the bag.
            if (CheckExistsRuneEquip(heroId, slotIndex))
            {
                RuneItem oldRune = GetHeroRunes(heroId).Find(x => x.SlotIndex == slotIndex);
                RemoveHeroRune(heroId, slotIndex);
                AddListRune(oldRune);
            }
            // Stamps the hero and slot onto the new rune first, then takes it out of the bag.
            AddHeroRune(rune, heroId, slotIndex);
            RemoveListRune(rune);
        }

        /// <summary>
        /// Removes the rune from the hero by reference and returns it to the bag with HeroId and
        /// SlotIndex reset to -1.
        /// </summary>
        public void UnEquipRune(RuneItem rune, int heroId)
        {
            RemoveHeroRune(rune, heroId);
            AddListRune(rune);
        }

        /// <summary>
        /// arr[0] is upgraded in place: Star rises by one, capped at RuneMaxStar, while Level and
        /// EnhanceRatioBonus reset to 0. The other runes are removed from the bag. For example,
        /// three 2-star runes with a cap of 5 leave one 3-star rune at level 0. composeRune is only
        /// checked for null here.
        /// </summary>
        public void ComposeRune(RuneItem composeRune, int heroId, params RuneItem[] arr)
        {
            if (arr == null || arr.Length == 0 || composeRune == null) return;

            RuneItem item = arr[0];
            int maxStar = BaseData.Instance.config.RuneMaxStar;
            item.Level = 0;
            item.Star = Mathf.Clamp(item.Star + 1, 0, maxStar);
            item.EnhanceRatioBonus = 0;

            for (int i = 1; i < arr.Length; i++)
            {
                RemoveRune(arr[i]);
            }
        }

        /// <summary>
        /// Counts runes per type, then checks each type's NumberBonus from local data. The first
        /// type whose count reaches its threshold is added, and the loop stops, so the result holds
        /// at most one entry. Dictionary enumeration order decides which type is checked first. A
        /// null list returns null, and an empty list returns an empty result.
        /// </summary>
        public List<RuneItemData> GetBonusRate(List<RuneItem> list)
        {
            List<RuneItemData> lstRuneInfo = null;
            if (list == null) return lstRuneInfo;
            lstRuneInfo = new List<RuneItemData>();
            Dictionary<RuneType, int> slotSet = new Dictionary<RuneType, int>();
            for (int i = 0; i < list.Count; i++)
            {
                RuneType type = list[i].RuneType;
                if (slotSet.ContainsKey(type))
                {
                    slotSet[type]++;
                }
                else
                {
                    slotSet[type] = 1;
                }
            }

            foreach (var item in slotSet)
            {
                RuneType type = item.Key;
                var runeData = BaseData.Instance.GetLocalData<RuneItemData>(LocalDataType.RuneItem, (int)type);
                if (runeData != null)
                {
                    float numberBonus = runeData.NumberBonus;
                    if (item.Value >= numberBonus)
                    {
                        lstRuneInfo.Add(runeData);
                        break;
                    }
                }
            }

            return lstRuneInfo;
        }

        /// <summary>
        /// True means the bag would go over its limit. For example, 18 runes plus 3 more against a
        /// limit of 20 gives 21 &gt; 20, which is true.
        /// </summary>
        public bool CheckLimitNumber(int requireNumber)
        {
            return (Runes.Count + requireNumber) > limitNumber;
        }

        /// <summary>
        /// True only when the bag holds strictly more runes than the configured maximum.
        /// </summary>
        public bool CheckMaxNumber()
        {
            return Runes.Count > BaseData.Instance.config.RuneMaxNumberBag;
        }

        #region Private
        /// <summary>
        /// Does not check whether the slot is already taken; EquipRune empties the slot before
        /// calling this. A null rune is ignored.
        /// </summary>
        void AddHeroRune(RuneItem rune, int heroId, int slotIndex)
        {
            if (rune == null) return;

            rune.HeroId = heroId;
            rune.SlotIndex = slotIndex;

            if (HeroRunes.ContainsKey(heroId))
            {
                var hero = HeroRunes[heroId];
                hero.ListRune.Add(rune);
            }
            else
            {
                var hero = new RuneHeroItem();
                hero.ListRune.Add(rune);
                HeroRunes[heroId] = hero;
            }
            IsLoadData = false;

        }

        /// <summary>
        /// Removes by reference. An unknown hero changes nothing, but the flag is still cleared.
        /// </summary>
        void RemoveHeroRune(RuneItem rune, int heroId)
        {
            if (HeroRunes.ContainsKey(heroId))
            {
                var hero = HeroRunes[heroId];
                hero.ListRune.Remove(rune);
            }
            IsLoadData = false;
        }

        /// <summary>
        /// Removes the first rune found in the slot. If the slot is empty, Find returns null and
        /// Remove(null) leaves the list unchanged.
        /// </summary>
        void RemoveHeroRune(int heroId, int slotIndex)
        {
            if (HeroRunes.ContainsKey(heroId))
            {
                var hero = HeroRunes[heroId];
                var itemToRemove = hero.ListRune.Find(x => x.SlotIndex == slotIndex);
                hero.ListRune.Remove(itemToRemove);
            }
            IsLoadData = false;
        }

        /// <summary>
        /// Resetting HeroId and SlotIndex to -1 marks the rune as unequipped, which is what
        /// GetNumberOfSet checks.
        /// </summary>
        void AddListRune(RuneItem rune)
        {
            if (rune == null) return;
            rune.SlotIndex = rune.HeroId = -1;
            Runes.Add(rune);
            IsLoadData = false;
        }

        void RemoveListRune(RuneItem rune)
        {
            Runes.Remove(rune);
            IsLoadData = false;
        }
        #endregion
    }

    /// <summary>
    /// Wraps one hero's equipped runes; the list is created on first access and saved under the
    /// JSON key "0".
    /// </summary>
    public class RuneHeroItem : BaseItem
    {
        [JsonProperty("0")]
        List<RuneItem> listRune;

        [JsonIgnore]
        public List<RuneItem> ListRune
        {
            get
            {
                if (listRune == null)
                    listRune = new List<RuneItem>();
                return listRune;
            }
        }
    }

    /// <summary>
    /// Saves its fields under the short JSON keys "0" through "4". SlotIndex and HeroId are -1
    /// while the rune is in the bag.
    /// </summary>
    public class RuneItem : BaseItem
    {
        [JsonProperty("0")]
        public int Star = 0;

        [JsonProperty("1")]
        public int Level = 0;

        [JsonProperty("2")]
        public int SlotIndex = -1;

        [JsonProperty("3")]
        public int HeroId = -1;

        [JsonProperty("4")]
        public float EnhanceRatioBonus = 0f;

        /// <summary>
        /// The rune's Id cast straight to RuneType, so runes with the same Id belong to the same
        /// set.
        /// </summary>
        [JsonIgnore]
        public RuneType RuneType
        {
            get
            {
                return (RuneType)Id;
            }
        }

        /// <summary>
        /// A success raises Level by one, capped at RuneMaxLevelEnhance, and clears the bonus. A
        /// failure adds RuneRatioBonusFail to the bonus. For example, with a rate of 0.05, two
        /// failures give 0.1, and the next success resets it to 0.
        /// </summary>
        public void Enhance(bool isSuccess)
        {
            if (isSuccess)
            {
                int maxLevel = BaseData.Instance.config.RuneMaxLevelEnhance;
                Level = Mathf.Clamp(Level + 1, 0, maxLevel);
                EnhanceRatioBonus = 0f;
            }
            else
            {
                float ratioUpgrade = BaseData.Instance.config.RuneRatioBonusFail;
                EnhanceRatioBonus += ratioUpgrade;
            }
        }
    }
}
