/*
 * Tracks which enemies and towers the player has unlocked, as two lists indexed by id and saved
 * under the key "guide". InitData builds both lists from the configured counts with only entry 0
 * unlocked. InsertData then overlays saved unlock values onto those entries by position, so
 * InitData has to run first or nothing is copied. RefreshData makes sure the first enemy and first
 * tower are unlocked, then saves.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// Mở khóa Tower, Enemy mà chỉ xuất hiện 1 lần
    /// </summary>
    [Serializable]
    public class Guide : IData
    {
        /// <summary>
        /// Position i holds the enemy with id i. The lazy Enemies getter replaces a null list with
        /// an empty one.
        /// </summary>
        [JsonProperty(PropertyName = "en")]
        private List<UnitItem> enemies;
        [JsonProperty(PropertyName = "to")]
        private List<UnitItem> towers;
        public Guide() : base()
        {
            key = "guide";
        }
        
        [JsonIgnore]
        public List<UnitItem> Enemies
        {
            get
            {
                if (enemies == null) enemies = new List<UnitItem>();
                return enemies;
            }
        }
        [JsonIgnore]
        public List<UnitItem> Towers
        {
            get
            {
                if (towers == null) towers = new List<UnitItem>();
                return towers;
            }
        }

        public bool CheckUnlockEnemy(int enemyId)
        {
            // Ids outside the list count as locked rather than throwing.
            if (Enemies != null && enemyId >= 0 && enemyId < Enemies.Count)
            {
                return Enemies[enemyId].Unlock > 0;
            }
            return false;
        }
        public bool CheckUnlockTower(int towerId)
        {
            if (Towers != null && towerId >= 0 && towerId < Towers.Count)
            {
                return Towers[towerId].Unlock > 0;
            }
            return false;
        }

        /// <summary>
        /// Marks every existing entry unlocked. It adds no entries and does not save.
        /// </summary>
        public void UnlockAllEnemy()
        {
            if (Enemies == null) return;
            for (int i = 0; i < Enemies.Count; i++)
            {
                Enemies[i].Unlock = 1;
            }
        }
        public void UnlockAllTower()
        {
            if (Towers == null) return;
            for (int i = 0; i < Towers.Count; i++)
            {
                Towers[i].Unlock = 1;
            }
        }


        public override void InsertData(IChildrenData data)
        {
            Guide info = data as Guide;
            if (info == null)
            {
                return;
            }
            // Only positions present in both lists are copied. Extra saved entries are dropped,
            // and entries beyond the saved count keep their InitData values, so units added by a
            // larger config stay locked.
            for (int i = 0; i < Enemies.Count; i++)
            {
                if (info.Enemies.Count > i) Enemies[i].InsertData(info.Enemies[i]);
            }
            for (int i = 0; i < Towers.Count; i++)
            {
                if (info.Towers.Count > i) Towers[i].InsertData(info.Towers[i]);
            }
        }

        public override void InitData()
        {
            enemies = new List<UnitItem>();
            towers = new List<UnitItem>();
            int enemyMax = Singleton<BaseData>.Instance.configGuide.MaxNumberEnemy;
            int towerMax = Singleton<BaseData>.Instance.configGuide.MaxNumberTower;
            for (int i = 0; i < enemyMax; i++)
            {
                UnitItem item = new UnitItem(i, 0, (int)MapUnitType.Enemy);
                Enemies.Add(item);
            }
            for (int i = 0; i < towerMax; i++)
            {
                UnitItem item = new UnitItem(i, 0, (int)MapUnitType.Tower);
                Towers.Add(item);
            }
            // Play starts with the first enemy and the first tower already unlocked.
            if (Enemies.Count > 0) Enemies[0].Unlock = 1;
            if (Towers.Count > 0) Towers[0].Unlock = 1;
        }
        public override void RefreshData()
        {
            base.RefreshData();
            // Checks and repairs the instance held in BaseUser.Instance.GuideData, then calls
            // SaveData on this object.
            Guide guide = BaseUser.Instance.GuideData as Guide;
            if (guide.Enemies != null && guide.Enemies.Count > 0 && guide.Enemies[0].Unlock <= 0)
            {
                BaseUser.Instance.GuideData.Enemies[0].Unlock = 1;
            }
            if (guide.Towers != null && guide.Towers.Count > 0 && guide.Towers[0].Unlock <= 0)
            {
                BaseUser.Instance.GuideData.Towers[0].Unlock = 1;
            }
            SaveData();
        }
    }
    [Serializable]
    public class UnitItem : BaseItem
    {
        [JsonProperty(PropertyName = "u")]
        public int Unlock;


        public UnitItem(int id, int unlock, int type)
        {
            this.Id = id;
            this.Unlock = unlock;
            this.Type = type;
        }

        public override void InsertData(BaseItem data)
        {
            base.InsertData(data);
            UnitItem item = data as UnitItem;
            // Id and Type are copied through the base, then the unlock value. Here data must be a
            // UnitItem, since the cast result is read directly.
            this.Unlock = item.Unlock;
        }
    }
}
