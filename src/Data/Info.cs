/*
 * Holds the player's main progress: heroes, maps, power items and upgrade levels, each a list
 * indexed by id, sized from config and saved as JSON in PlayerPrefs under "info". InitData builds
 * default lists, and InsertData then overlays saved values onto them by position, so saved data
 * never adds or removes entries. AddData routes rewards by item type into money, items, hero
 * levels or unlocks, map stars, rune keys or rune data, saving the affected objects unless told
 * not to. Selected hero skins live in a separate HeroSkin object, which RefreshData loads and
 * applies to each HeroItem.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Thông tin của user,
    /// hero chưa unlock,
    /// map chưa unlock
    /// Item
    /// </summary>
    [Serializable]
    public class Info : IData
    {
        [JsonProperty(PropertyName = "he")]
        public List<HeroItem> Heros;//chứa tất cả hero

        [JsonProperty(PropertyName = "ma")]
        public List<MapItem> Maps;//chứa toàn bộ bản đồ

        [JsonProperty(PropertyName = "it")]
        public List<PowerItem> Items;// chưa tất cả vật phẩm

        /// <summary>
        /// One entry per UpgradeType, indexed by its enum value. See GetLevelUpgrade.
        /// </summary>
        [JsonProperty(PropertyName = "up")]
        public List<Upgrade> Upgrades;

        /// <summary>
        /// Not part of the "info" JSON. It is stored under its own key and merged in RefreshData.
        /// </summary>
        [JsonIgnore]
        public HeroSkin HeroSkill;

        public Info() : base()
        {
            HeroSkill = new HeroSkin();
        }


        public int GetLevelUpgrade(UpgradeType type)
        {
            // Upgrade types past the end of the list report level 0.
            int index = (int)type;
            if (index < Upgrades.Count)
            {
                return Upgrades[index].Level;
            }
            return 0;
        }

        internal int GetStarNormal()
        {
            int star = 0;
            int max = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
            if (Maps != null)
            {
                for (int i = 0; i < Maps.Count; i++)
                {
                    // Stars above MaxNumberStar are split, and only the capped part counts here.
                    // With a max of 3, a map at 5 stars adds 3 here and 2 in GetStarHard.
                    if (Maps[i].Star > max)
                    {
                        star += max;
                    }
                    else
                    {
                        star += Maps[i].Star;
                    }
                }
            }
            return star;
        }

        internal int GetStarHard()
        {
            int star = 0;
            int max = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
            if (Maps != null)
            {
                for (int i = 0; i < Maps.Count; i++)
                {
                    if (Maps[i].Star > max)
                    {
                        // Adds only the stars beyond MaxNumberStar, so maps at or below the cap
                        // add nothing.
                        star += Maps[i].Star - max;
                    }
                }
            }
            return star;

        }
        internal int GetNumberUnlockHero()
        {
            int number = 0;
            if (Heros != null)
            {
                for (int i = 0; i < Heros.Count; i++)
                {
                    // Counts every hero whose Unlock is above zero, skipped ids included.
                    number += Heros[i].Unlock > 0 ? 1 : 0;
                }
            }
            return number;

        }
        internal int GetNumberHero()
        {
            int number = 0;
            if (Heros != null)
            {
                // The list length minus the size of the skip list, so skipped heroes are left out
                // of the total.
                number = Heros.Count - Singleton<BaseData>.Instance.configHero.listIdSkip.Count;
            }
            return number;

        }

        /// <summary>
        /// Lấy 1 HeroItem
        /// </summary>
        /// <param name="heroId"></param>
        /// <returns></returns>
        public HeroItem GetHeroItem(int heroId)
        {
            // Returns null for an id at or past the end of the list.
            if (Heros != null && heroId < Heros.Count)
            {
                return Heros[heroId];
            }
            return null;
        }

        /// <summary>
        /// lấy toàn bộ heroItem, không phải những cái đã bị loại bỏ
        /// </summary>
        /// <returns></returns>
        public List<HeroItem> GetListHero()
        {
            List<HeroItem> allHero = new List<HeroItem>();
            List<int> heroIdSkip = Singleton<BaseData>.Instance.configHero.listIdSkip;
            for (int i = 0; i < Heros.Count; i++)
            {
                var heroItem = Heros[i];
                // Filters on each hero's Id and keeps the list order.
                if (!heroIdSkip.Contains(heroItem.Id))
                {
                    allHero.Add(heroItem);
                }
            }
            return allHero;
        }

        /// <summary>
        /// lấy itemType
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public PowerItem GetItem(int itemId)
        {
            if (Items != null && itemId >= 0 && itemId < Items.Count)
            {
                return Items[itemId];
            }
            return null;
        }

        /// <summary>
        /// Kiểm tra hero đã unlock chưa
        /// </summary>
        /// <param name="heroId"></param>
        /// <returns></returns>
        public bool CheckUnlockHero(int heroId)
        {
            HeroItem item = GetHeroItem(heroId);
            // Unknown ids count as locked.
            return item != null ? item.Unlock > 0 : false;
        }

        public int CheckCanUpgrade()
        {
            int maxLevel = Singleton<BaseData>.Instance.configUpgrade.MaxLevelUpgrade;
            int starCurrent = BaseUser.Instance.MoneyData.StarUpgrade;
            if (Upgrades != null)
            {
                for (int i = 0; i < Upgrades.Count; i++)
                {
                    // Star cost table for upgrade i from local data. When it is missing, that
                    // upgrade is passed over.
                    var local = Singleton<BaseData>.Instance.GetLocalData<LocalData.UpgradeItemData>(LocalDataType.UpgradeStar, i);
                    // Scans every level from the current one up to just below MaxLevelUpgrade. It
                    // returns 1 as soon as any cost fits the current StarUpgrade balance, and 0
                    // means no upgrade has an affordable level.
                    for (int level = Upgrades[i].Level; level < maxLevel; level++)
                    {
                        if (local != null)
                        {
                            if (starCurrent >= local.GetStarFromIndex(level))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        public override void InsertData(IChildrenData data)
        {
            Info saveData = data as Info;
            if (saveData == null)
            {
                return;
            }
            // Each list is overlaid by position only where both lists have an entry. Saved extras
            // are dropped and newer entries keep their defaults, and the current lists must
            // already be built by InitData.
            if (saveData.Heros != null)
            {
                for (int i = 0; i < Heros.Count; i++)
                {
                    if (saveData.Heros.Count > i) Heros[i].InsertData(saveData.Heros[i]);
                }
            }
            if (saveData.Maps != null)
            {
                for (int i = 0; i < Maps.Count; i++)
                {
                    if (saveData.Maps.Count > i) Maps[i].InsertData(saveData.Maps[i]);
                }
            }
            if (saveData.Items != null)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (saveData.Items.Count > i) Items[i].InsertData(saveData.Items[i]);
                }
            }
            if (saveData.Upgrades!= null)
            {
                for (int i = 0; i < Upgrades.Count; i++)
                {
                    if (saveData.Upgrades.Count > i) Upgrades[i].InsertData(saveData.Upgrades[i]);
                }
            }
        }

        public override void InitData()
        {
            // Every list is built from config before HeroSkill, and the skin list uses the same
            // configured hero count as the hero list.
            InitHero();
            InitMap();
            InitPowerItem();
            InitUpgrade();
            HeroSkill.InitData();
        }
        public override string LoadData()
        {
            // Returns null when nothing has been saved under "info".
            return PlayerPrefs.GetString("info", null);
        }

        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("info");
        }

        public override void SaveData()
        {
            PlayerPrefs.SetString("info", JsonConvert.SerializeObject(this));
        }

        #region init

        public void InitUpgrade()
        {
            int maxNumberUpgrade = Singleton<BaseData>.Instance.configUpgrade.MaxNumberUpgrade;
            List<Upgrade> upgrades = new List<Upgrade>();
            for (int i = 0; i < maxNumberUpgrade; i++)
            {
                Upgrade upgrade = new Upgrade(i, 0);
                upgrades.Add(upgrade);
            }
            Upgrades = upgrades;
        }

        public void InitHero()
        {
            List<HeroItem> heros = new List<HeroItem>();
            int maxHero = Singleton<BaseData>.Instance.configHero.MaxNumberHero;
            for (int i = 0; i < maxHero; i++)
            {
                // Each hero gets its default skills, level 1 and owned skin 0 before its unlock
                // state is set.
                HeroItem heroItem = new HeroItem(i, (int)MapUnitType.Hero);
                heroItem.InitData();
                heros.Add(heroItem);
            }

            //Enable First hero & unlock
            for (int i = 0; i < maxHero; i++)
            {
                // Only hero 0 starts unlocked, and all others are set locked.
                if (i == 0)
                {
                    heros[i].Unlock = 1;
                    continue;
                }
                heros[i].Unlock = 0;
            }

            List<int> heroSkip = Singleton<BaseData>.Instance.configHero.listIdSkip;
            foreach (var skip in heroSkip)
            {
                // Skipped hero ids within range get every skill at level 1. Ids past the list are
                // ignored.
                if (skip < heros.Count)
                {
                    heros[skip].EnableAllSkill();
                }
            }

            Heros = heros;
        }


        public void InitMap()
        {
            int mapMax = Singleton<BaseData>.Instance.configMap.MaxNumberMap;
            List<MapItem> mapList = new List<MapItem>();
            for (int i = 0; i < mapMax; i++)
            {
                // Each map names the one before it as its requirement, so map 0 gets -1.
                MapItem map = new MapItem()
                {
                    Id = i,
                    Type = (int)MapUnitType.Map,
                    RequireMapId = i - 1
                };
                mapList.Add(map);
            }
            Maps = mapList;
        }

        public void InitPowerItem()
        {
            List<PowerItem> items = new List<PowerItem>();
            int itemMax = Singleton<BaseData>.Instance.configItem.MaxNumberItem;
            for (int i = 0; i < itemMax; i++)
            {
                PowerItem power = new PowerItem();
                power.Id = i;
                // Every power item starts with a quantity of 2.
                power.Quantity = 2;
                items.Add(power);
            }
            Items = items;
        }
        #endregion

        /// <summary>
        /// Cộng dữ liêu mới
        /// </summary>
        /// <param name="data"></param>
        public void AddData(BaseItem data, bool isUpdateGem = true, bool isSaveData = true)
        {
            if (data == null)
            {
                return;
            }
            // Rune rewards skip the generic path. A RuneItem is added to the rune data in
            // AssetsoryData, which is saved whatever isSaveData says. Any other object typed as
            // Rune only logs an error.
            if (data.ItemType == ItemType.Rune)
            {
                if (data is RuneItem)
                {
                    var runeData = BaseUser.Instance.AssetsoryData.RuneData;
                    runeData.AddRune(data as RuneItem);
                    BaseUser.Instance.AssetsoryData.SaveData();
                }
                else
                {
                    Log.Error("[Data] Info AddData type rune type fail");
                }
                return;
            }
            // Other types are repacked as a RewardItemData with the same Id, Quantity and Type and
            // handled by the overload below.
            AddData(new RewardItemData { Id = data.Id, Quantity = data.Quantity, Type = data.Type }, isSaveData);
        }

        /// <summary>
        /// Cộng dữ liêu mới
        /// </summary>
        /// <param name="data"></param>
        public void AddData(RewardItemData data, bool isSaveData = true)
        {
            if (data == null) return;
            if (data.Type == (int)ItemType.Gem)
            {
                BaseUser.Instance.MoneyData.Gem += data.Quantity;
                if (isSaveData) BaseUser.Instance.MoneyData.SaveData();
            }
            else if (data.Type == (int)ItemType.Crystal)
            {
                BaseUser.Instance.MoneyData.Crystal += data.Quantity;
                if (isSaveData) BaseUser.Instance.MoneyData.SaveData();
            }
            else if (data.Type == (int)ItemType.PowerItem)
            {
                // data.Id indexes Items directly and Quantity is added, so it must be a valid item
                // id.
                Items[data.Id].Quantity += data.Quantity;
                if (isSaveData)
                {
                    BaseUser.Instance.InfoData.SaveData();
                    BaseUser.Instance.QuestData.SaveData();
                }
            }

            else if (data.Type == (int)ItemType.HeroUpLevel)
            {
                HeroItem hero = Heros[data.Id];
                // Exp is set from the level before the increment, then the level rises by one. An
                // unlocked hero's free skill points are recomputed from the new level.
                hero.Exp = GlobalFunction.GetExpHeroUpLevel(hero.Level);
                hero.Level++;
                if (hero.Unlock > 0) hero.UpdatePointSkill();
                if (isSaveData) BaseUser.Instance.InfoData.SaveData();
            }

            else if (data.Type == (int)ItemType.HeroUnLock)
            {
                // HeroUnLock and Hero both just unlock the hero and save the info and quest data.
                Heros[data.Id].Unlock = 1;
                if (isSaveData)
                {
                    BaseUser.Instance.InfoData.SaveData();
                    BaseUser.Instance.QuestData.SaveData();
                }
            }
            else if (data.Type == (int)ItemType.Hero)
            {
                Heros[data.Id].Unlock = 1;
                if (isSaveData)
                {
                    BaseUser.Instance.InfoData.SaveData();
                    BaseUser.Instance.QuestData.SaveData();
                }
            }

            else if (data.Type == (int)ItemType.MapStar)
            {
                if (data.Id < Maps.Count)
                {
                    int maxStar = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
                    // Sets the star count rather than adding to it, clamped to 0..MaxNumberStar.
                    // With a max of 3, a quantity of 5 stores 3, and ids outside the map list are
                    // ignored.
                    Maps[data.Id].Star = Mathf.Clamp(data.Quantity, 0, maxStar);
                    if (isSaveData) BaseUser.Instance.InfoData.SaveData();
                }
            }
            else if (data.Type == (int)ItemType.StarAllMap)
            {
                // data.Id only has to be a valid map index. The loop then gives MaxNumberStar to
                // every map with no stars and leaves maps that have stars as they are.
                if (data.Id < Maps.Count)
                {
                    int maxStar = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
                    for (int i = 0; i < Maps.Count; i++)
                    {
                        if (Maps[i].Star <= 0)
                        {
                            Maps[i].Star = maxStar;
                        }
                    }
                    if (isSaveData) BaseUser.Instance.InfoData.SaveData();
                }
            }
            else if (data.Type == (int)ItemType.RuneKey)
            {
                Money money = BaseUser.Instance.MoneyData;
                // Adds the quantity through the setter instead of assigning a field.
                money.SetRuneKeyNumber(money.RuneKeyNumber + data.Quantity);
                if (isSaveData) money.SaveData();
            }
        }


        /// <summary>
        /// Cộng dữ liêu mới
        /// </summary>
        /// <param name="data"></param>
        public void AddData(List<RewardItem> data, bool isUpdateGem = true, bool isSaveData = true)
        {
            if (data == null)
            {
                return;
            }
            for (int i = 0; i < data.Count; i++)
            {
                // Each entry is forwarded to a single-item overload, so with isSaveData true the
                // affected data may be saved once per entry.
                AddData(data[i], isSaveData: isSaveData);
            }
        }

        public override void RefreshData()
        {
            // Skin choices are merged only when they have been saved before. Otherwise the list of
            // zeros from InitData stays.
            if (PlayerPrefs.HasKey("skin_hero_data"))
            {
                var heroSkill = JsonConvert.DeserializeObject<HeroSkin>(HeroSkill.LoadData());
                HeroSkill.InsertData(heroSkill);
            }
            for (int i = 0; i < Heros.Count; i++)
            {
                // Heroes beyond the skin list keep their current selection. SetSkinSelect falls
                // back to skin 0 when the saved index is not owned.
                if (i < HeroSkill.List.Count)
                {
                    Heros[i].SetSkinSelect(HeroSkill.List[i]);
                }
            }
        }
        public MapItem GetMap(int id)
        {
            // Returns null for ids outside the list.
            if (id < Maps.Count && id >= 0)
            {
                return Maps[id];
            }
            return null;
        }
    }

    [Serializable]
    public class MapItem : BaseItem
    {
        [JsonProperty(PropertyName = "s")]
        public int Star;
        /// <summary>
        /// Id of the map that must be played before this one. InsertData does not copy it, so it
        /// keeps the value built by InitMap.
        /// </summary>
        [JsonProperty(PropertyName = "r")]
        public int RequireMapId;
        public MapItem() : base()
        {
        }

        public override void InsertData(BaseItem data)
        {
            base.InsertData(data);
            MapItem item = data as MapItem;
            if (item == null)
            {
                return;
            }
            this.Star = item.Star;
        }
    }

    [Serializable]
    public class HeroItem : BaseItem
    {
        [JsonProperty(PropertyName = "le")]
        public int Level;
        [JsonProperty(PropertyName = "ex")]
        public float Exp;
        [JsonProperty(PropertyName = "un")]
        public float Unlock;
        [JsonProperty(PropertyName = "pa")]
        public List<Skill> Passives;
        [JsonProperty(PropertyName = "ac")]
        public List<Skill> Actives;
        [JsonProperty(PropertyName = "sk")]
        public List<int> Skins;

        /// <summary>
        /// Runtime only, restored from HeroSkin in Info.RefreshData.
        /// </summary>
        [JsonIgnore]
        private int skinSelect = 0;//lựa chọn

        /// <summary>
        /// Cached free skill points, where -1 means not computed yet. Not saved.
        /// </summary>
        [JsonIgnore]
        private int pointCurrent = -1;

        /// <summary>
        /// Builds an empty hero. InitData must run before its skills or skins are used.
        /// </summary>
        public HeroItem(int id, int type) : base()
        {
            this.Id = id;
            this.Type = type;
        }


        /// <summary>
        /// cập nhật lựa chọn
        /// </summary>
        /// <param name="index"></param>
        public void SetSkinSelect(int index)
        {
            // Only an owned skin can be selected, and any other index selects skin 0. Skins must
            // already exist.
            if (Skins.Contains(index))
            {
                skinSelect = index;
            }
            else
            {
                skinSelect = 0;
            }
        }

        /// <summary>
        /// Lấy lựa chọn
        /// </summary>
        public int GetSkinSelect()
        {
            return skinSelect;
        }


        /// <summary>
        /// update lựa chọn trước khi chơi
        /// </summary>
        /// <param name="index"></param>
        public void UpdateSelectSkin(int index)
        {
            SetSkinSelect(index);
            // Also records the requested index in the shared HeroSkin list at this hero's Id and
            // saves that list, but not the info data.
            BaseUser.Instance.InfoData.HeroSkill.SetData(Id, index);
            BaseUser.Instance.InfoData.HeroSkill.SaveData();
        }

        /// <summary>
        /// Cập nhật Skin cho Hero
        /// </summary>
        /// <param name="indexSkin"></param>
        public void UpdateBuySkin(int indexSkin)
        {
            // Buying an owned skin does nothing. A new one is added, selected, and saved in both
            // the info and skin data.
            if (!Skins.Contains(indexSkin))
            {
                Skins.Add(indexSkin);
                // nếu lần đầu buy thì chọn lun
                skinSelect = indexSkin;
                BaseUser.Instance.InfoData.HeroSkill.SetData(Id, indexSkin);
                BaseUser.Instance.InfoData.SaveData();
                BaseUser.Instance.InfoData.HeroSkill.SaveData();
            }
        }

        /// <summary>
        /// Lấy một skill từ index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Skill GetSkill(int index)
        {
            // Indices run over the actives first, then the passives. With MaxSkillActive 3, index
            // 1 is Actives[1] and index 4 is Passives[1].
            if (index < Singleton<BaseData>.Instance.configHero.MaxSkillActive)
            {
                return Actives[index];
            }
            return Passives[index - Singleton<BaseData>.Instance.configHero.MaxSkillActive];
        }

        /// <summary>
        /// Lấy điểm có thể nâng cao
        /// </summary>
        public int GetPointSkill()
        {
            // Computes the points once for an unlocked hero and caches them. A locked hero returns
            // the cached value, which is -1 until UpdatePointSkill runs.
            if (Unlock > 0 && pointCurrent < 0)
            {
                pointCurrent = UpdatePointSkill();
            }
            return pointCurrent;
        }

        /// <summary>
        /// Lấy điểm có thể nâng cao
        /// </summary>
        public int UpdatePointSkill()
        {
            pointCurrent = 0;
            if (Unlock > 0)
            {
                for (int i = 0; i < Actives.Count; i++)
                {
                    pointCurrent += Actives[i].level;
                }
                for (int i = 0; i < Passives.Count; i++)
                {
                    pointCurrent += Passives[i].level;
                }
                // Free points are the hero level minus all skill levels, clamped to
                // 0..MaxLevelHero. Level 5 with skill levels 1, 0, 1 and 1 leaves 2, and a locked
                // hero gets 0.
                pointCurrent = Level - pointCurrent;
                pointCurrent = Mathf.Clamp(pointCurrent, 0, Singleton<BaseData>.Instance.configHero.MaxLevelHero);
            }
            return pointCurrent;
        }

        public void ResetAllLevelSkill()
        {
            // Actives go back to 1 and passives to 0, then the points are recomputed, so every
            // level spent above that is freed.
            foreach (var item in Actives)
            {
                item.level = 1;
            }
            foreach (var item in Passives)
            {
                item.level = 0;
            }
            UpdatePointSkill();
        }


        public void InitData()
        {
            Passives = new List<Skill>();
            for (int i = 0; i < Singleton<BaseData>.Instance.configHero.MaxSkillPassive; i++)
            {
                Skill passc1 = new Skill(i);
                Passives.Add(passc1);
            }

            Actives = new List<Skill>();
            for (int i = 0; i < Singleton<BaseData>.Instance.configHero.MaxSkillActive; i++)
            {
                Skill active = new Skill(i);
                // Only the first active skill starts learned, and all passives start at 0.
                if (i == 0)
                {
                    active.level = 1;
                }
                Actives.Add(active);
            }
            Level = 1;
            Skins = new List<int>();
            // Skin 0 is owned from the start, matching the fallback in SetSkinSelect.
            Skins.Add(0);
        }

        public void EnableAllSkill()
        {
            for (int i = 0; i < Passives.Count; i++)
            {
                Passives[i].level = 1;
            }
            for (int i = 0; i < Actives.Count; i++)
            {
                Actives[i].level = 1;
            }
        }


        public override void InsertData(BaseItem data)
        {
            base.InsertData(data);
            HeroItem item = data as HeroItem;
            if (item == null)
            {
                return;
            }
            this.Id = item.Id;
            this.Exp = item.Exp;
            // A saved level of 0 or less is raised to 1.
            this.Level = item.Level <= 0 ? 1 : item.Level;
            this.Unlock = item.Unlock;
            // Skill lists are overlaid by position, as in Info.InsertData, so this hero's lists
            // must be built by InitData first.
            if (item.Passives != null)
            {
                for (int i = 0; i < Passives.Count; i++)
                {
                    if (item.Passives.Count > i) Passives[i].InsertData(item.Passives[i]);
                }
            }
            if (item.Actives != null)
            {
                for (int i = 0; i < Actives.Count; i++)
                {
                    if (item.Actives.Count > i) Actives[i].InsertData(item.Actives[i]);
                }
            }
            if (item.Skins != null)
            {
                // Owned skins are replaced wholesale by the saved list rather than merged.
                Skins.Clear();
                for (int i = 0; i < item.Skins.Count; i++)
                {
                    Skins.Add(item.Skins[i]);
                }
            }
        }
    }

    [Serializable]
    public class Skill : BaseItem
    {
        [JsonProperty(PropertyName = "level")]
        public int level;

        public Skill(int id) : base()
        {
            this.Id = id;
        }

        public override void InsertData(BaseItem data)
        {
            base.InsertData(data);
            Skill item = data as Skill;
            // Here data must be a Skill, since the cast result is read directly.
            this.Id = item.Id;
            this.level = item.level;
        }
    }
    [Serializable]
    public class HeroSkin : IData
    {
        /// <summary>
        /// Selected skin index per hero, where the position is the hero id.
        /// </summary>
        [JsonProperty(PropertyName = "li")]
        public List<int> List = new List<int>();

        public HeroSkin() : base()
        {
            // This is the key whose presence Info.RefreshData checks before loading skins.
            key = "skin_hero_data";
        }

        public void SetData(int idHero, int indexSkin)
        {
            // idHero must be within the list built by InitData.
            List[idHero] = indexSkin;
        }
        public override void InsertData(IChildrenData obj)
        {
            var item = obj as HeroSkin;
            if (item != null)
            {
                // An empty list adopts the loaded list itself. Otherwise values are overlaid by
                // position, and an empty loaded list changes nothing.
                if (List == null || List.Count == 0)
                {
                    List = item.List;
                }
                else
                {
                    if (item.List.Count == 0) return;
                    for (int i = 0; i < List.Count; i++)
                    {
                        if (i < item.List.Count)
                        {
                            List[i] = item.List[i];
                        }
                    }
                }
            }
        }

        public override void InitData()
        {
            List.Clear();
            // One entry per configured hero, all on skin 0.
            for (int i = 0; i < Singleton<BaseData>.Instance.configHero.MaxNumberHero; i++)
            {
                List.Add(0);
            }
        }
    }
}
