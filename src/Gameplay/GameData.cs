/*
 * Holds the state of one match as a singleton: the enemy spawn schedule grouped by wave, per-type
 * enemy counters, health, gold, wave number and various flags. Map loading fills the schedule
 * through SetEnemyStartInfo, and CreateWaveStatistic then summarises one wave into the public
 * usedGate, enemyID and enemyNum lists. Health, gold and the current wave raise static events on
 * every set. TotalHealth and StartGold must be assigned before Init copies them into the live
 * values.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Gameplay
{
    public class GameData : Singleton<GameData>
    {
        /// <summary>
        /// Fills listEnemy with one zero counter per enemy type id, up to
        /// configGuide.MaxNumberEnemy, so SetEnemyStartInfo can index it by id without growing it.
        /// </summary>
        public GameData()
        {
            this.listEnemy = new List<int>();
            int maxNumberEnemy = Singleton<Data.BaseData>.Instance.configGuide.MaxNumberEnemy;
            for (int i = 0; i < maxNumberEnemy; i++)
            {
                this.listEnemy.Add(0);
            }
        }

        public delegate void GameDataEvent();
        public static event GameDataEvent OnGoldChange;
        public static event GameDataEvent OnHealthChange;
        public static event GameDataEvent OnWaveChange;

        /// <summary>
        /// Records one spawn entry at slot no of the given wave. List.Insert throws when its index
        /// exceeds the count, so a new wave must have wave equal to the current number of waves and
        /// a first entry with no 0, and within a wave no may not exceed the entries already there.
        /// TotalWave becomes the highest wave plus one, so waves 0 to 4 give 5. listEnemy[id]
        /// counts each enemy type over the whole map, so id must be below MaxNumberEnemy.
        /// </summary>
        public void SetEnemyStartInfo(int wave, int no, float time, int id, int gate, float increase = 1f)
        {
            EnemyStartInfo enemyStartInfo = new EnemyStartInfo(time, id, gate, increase);
            if (wave >= this.listEnemyStartInfo.Count)
            {
                List<EnemyStartInfo> waveList = new List<EnemyStartInfo>();
                waveList.Insert(no, enemyStartInfo);
                this.listEnemyStartInfo.Insert(wave, waveList);
            }
            else
            {
                List<EnemyStartInfo> waveList = this.listEnemyStartInfo[wave];
                waveList.Insert(no, enemyStartInfo);
            }
            if (this.TotalWave <= wave)
            {
                this.TotalWave = wave + 1;
            }
            this.listEnemy[id]++;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, or null for a wave past the end.
        /// </summary>
        public List<EnemyStartInfo> GetListEnemyStartInfoByWave(int wave)
        {
            if (wave >= this.listEnemyStartInfo.Count)
            {
                return null;
            }
            return this.listEnemyStartInfo[wave];
        }

        /// <summary>
        /// Returns the enemy type ids used at least once in the schedule; counters [0,2,0,1] give
        /// [1,3].
        /// </summary>
        public List<int> GetListEnemyMap()
        {
            List<int> list = new List<int>();
            if (this.listEnemy == null)
            {
                return list;
            }
            for (int i = 0; i < this.listEnemy.Count; i++)
            {
                if (this.listEnemy[i] > 0)
                {
                    list.Add(i);
                }
            }
            return list;
        }

        /// <summary>
        /// Rebuilds the summary for one wave. usedGate holds each distinct gate in first-seen
        /// order, and enemyID and enemyNum are parallel lists of distinct ids and their counts, so
        /// ids 3,5,3 give enemyID [3,5] and enemyNum [2,1]. A wave with no schedule leaves all
        /// three empty.
        /// </summary>
        public void CreateWaveStatistic(int wave)
        {
            this.usedGate.Clear();
            this.enemyID.Clear();
            this.enemyNum.Clear();
            List<EnemyStartInfo> listEnemyStartInfoByWave = this.GetListEnemyStartInfoByWave(wave);
            if (listEnemyStartInfoByWave != null)
            {
                for (int i = 0; i < listEnemyStartInfoByWave.Count; i++)
                {
                    if (!this.usedGate.Contains(listEnemyStartInfoByWave[i].gate))
                    {
                        this.usedGate.Add(listEnemyStartInfoByWave[i].gate);
                    }
                    if (!this.enemyID.Contains(listEnemyStartInfoByWave[i].id))
                    {
                        this.enemyID.Add(listEnemyStartInfoByWave[i].id);
                        this.enemyNum.Add(1);
                    }
                    else
                    {
                        int index = this.enemyID.IndexOf(listEnemyStartInfoByWave[i].id);
                        this.enemyNum[index]++;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps into 0..TotalHealth before firing OnHealthChange, which fires even if the value
        /// is unchanged; setting -5 stores 0 and TotalHealth+10 stores TotalHealth.
        /// </summary>
        public ObscuredInt CurrentHealth
        {
            get
            {
                return this.currentHealth;
            }
            set
            {
                this.currentHealth = value;
                if (this.currentHealth < 0)
                {
                    this.currentHealth = 0;
                }
                else if (this.currentHealth > this.TotalHealth)
                {
                    this.currentHealth = this.TotalHealth;
                }
                if (GameData.OnHealthChange != null)
                {
                    GameData.OnHealthChange();
                }
            }
        }

        public ObscuredInt TotalHealth { get; set; }

        public ObscuredInt StartGold { get; set; }

        /// <summary>
        /// Clamped only from below at 0, with no upper limit; OnGoldChange fires on every set.
        /// </summary>
        public ObscuredInt Gold
        {
            get
            {
                return this.gold;
            }
            set
            {
                this.gold = value;
                if (this.gold < 0)
                {
                    this.gold = 0;
                }
                if (GameData.OnGoldChange != null)
                {
                    GameData.OnGoldChange();
                }
            }
        }

        public int MapId { get; set; }

        public int TotalWave { get; set; }

        /// <summary>
        /// Stored without clamping; OnWaveChange fires on every assignment.
        /// </summary>
        public int CurrentWave
        {
            get
            {
                return this.currentWave;
            }
            set
            {
                this.currentWave = value;
                if (GameData.OnWaveChange != null)
                {
                    GameData.OnWaveChange();
                }
            }
        }

        public int level
        {
            get
            {
                return this._level;
            }
            set
            {
                this._level = value;
            }
        }

        public int gem
        {
            get
            {
                return this._gem;
            }
            set
            {
                this._gem = value;
            }
        }

        public int TimeShowButtonNextWave { get; set; }

        public int TimeAutoNextWave { get; set; }

        public float GameSpeed { get; set; }

        public bool IsGamePaused { get; set; }

        public bool IsBuying { get; set; }

        public bool IsGameOver { get; set; }

        public int NumberOfLine { get; set; }

        public int NumberOfEnemyActive { get; set; }

        public int rate3Star;
        public int rate2Star;
        public PlayType playType;
        public List<TowerInfo> listLock = new List<TowerInfo>();
        public bool[] itemLock = new bool[5];
        private List<List<EnemyStartInfo>> listEnemyStartInfo = new List<List<EnemyStartInfo>>();
        public List<int> usedGate = new List<int>();
        public List<int> enemyID = new List<int>();
        public List<int> enemyNum = new List<int>();
        public List<int> listIdHero = new List<int>();
        private List<int> listEnemy;
        private ObscuredInt currentHealth;
        private ObscuredInt gold;
        private int currentWave;
        public ObscuredInt MaxNumberItem;
        private int _level;
        private int _gem;

        /// <summary>
        /// Each assignment goes through its property, so the wave, health and gold events fire
        /// here, and health is clamped against whatever TotalHealth already holds.
        /// </summary>
        public void Init()
        {
            this.CurrentWave = 0;
            this.CurrentHealth = this.TotalHealth;
            this.Gold = this.StartGold;
            this.gem = 0;
        }

        /// <summary>
        /// Empties only the spawn schedule; the listEnemy counters and TotalWave keep their values.
        /// </summary>
        public void ClearListEnemy()
        {
            this.listEnemyStartInfo.Clear();
        }

        /// <summary>
        /// True when any listLock entry matches id, level and branch together; an empty list locks
        /// nothing.
        /// </summary>
        public bool CheckTowerLock(int id, int level, int branch)
        {
            for (int i = 0; i < this.listLock.Count; i++)
            {
                if (id == this.listLock[i].id)
                {
                    if (level == this.listLock[i].level)
                    {
                        if (branch == this.listLock[i].branch)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
