/*
 * Marks enemies and towers as unlocked in the user's guide data the first time one is spawned or
 * built. It never changes the quest count. Init and each StartGame count the unlocked entries and
 * subscribe to spawn or build events only while some entry in that list is still locked.
 */
using UnityEngine;
using System;
using Data;
using Unit;
using System.Collections.Generic;

namespace Quest
{
    public class NewEnemyQuest : BaseQuest
    {
        List<UnitItem> listEnemy, listTower;

        public NewEnemyQuest()
            : base()
        {

        }

        /// <summary>
        /// Returns before any subscription when guide data is missing, leaving the lists null and
        /// no handler attached.
        /// </summary>
        public override void Init()
        {
            if (BaseUser.Instance.GuideData.Enemies == null || BaseUser.Instance.GuideData.Towers == null)
                return;

            this.listEnemy = BaseUser.Instance.GuideData.Enemies;
            this.listTower = BaseUser.Instance.GuideData.Towers;

            int countEnemyUnlock = 0, countTowerUnlock = 0;
            foreach (UnitItem unit in listEnemy)
            {
                if (unit.Unlock > 0)
                    countEnemyUnlock++;
            }

            foreach (UnitItem unit in listTower)
            {
                if (unit.Unlock > 0)
                    countTowerUnlock++;
            }

            if (countEnemyUnlock < listEnemy.Count)
            {
                EventManager.NewEnemySpawned += HandleNewEnemySpawned;
            }

            if (countTowerUnlock < listTower.Count)
            {
                EventManager.NewTowerBuilt += HandleNewTowerBuilt;
            }

            // Removing before adding keeps a repeated Init from attaching HandleStartGame twice.
            EventManager.StartGame -= HandleStartGame;
            EventManager.StartGame += HandleStartGame;
        }

        void HandleStartGame()
        {
            // Detaching first keeps each handler attached at most once, and leaves it off once
            // every entry of its list is unlocked.
            EventManager.NewEnemySpawned -= HandleNewEnemySpawned;
            EventManager.NewTowerBuilt -= HandleNewTowerBuilt;

            int countEnemyUnlock = 0, countTowerUnlock = 0;
            foreach (UnitItem unit in listEnemy)
            {
                if (unit.Unlock > 0)
                    countEnemyUnlock++;
            }

            foreach (UnitItem unit in listTower)
            {
                if (unit.Unlock > 0)
                    countTowerUnlock++;
            }

            if (countEnemyUnlock < listEnemy.Count)
            {
                EventManager.NewEnemySpawned += HandleNewEnemySpawned;
            }

            if (countTowerUnlock < listTower.Count)
            {
                EventManager.NewTowerBuilt += HandleNewTowerBuilt;
            }
        }

        /// <summary>
        /// The tower id is used directly as a list index, so Towers needs an entry for every id
        /// that can be built. A larger id throws ArgumentOutOfRangeException.
        /// </summary>
        void HandleNewTowerBuilt(BaseTower tower)
        {
            int id = tower.GetID();
            this.listTower[id].Unlock = 1;
        }

        /// <summary>
        /// Enemy ids index Enemies the same way, with the same range requirement.
        /// </summary>
        void HandleNewEnemySpawned(BaseEnemy enemy)
        {
            this.listEnemy[enemy.id].Unlock = 1;
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            EventManager.NewEnemySpawned -= HandleNewEnemySpawned;
            EventManager.NewTowerBuilt -= HandleNewTowerBuilt;
            EventManager.StartGame -= HandleStartGame;
        }
    }

}
