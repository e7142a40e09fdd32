/*
 * Pools towers by id, level and branch so they can be reused instead of reloaded. The constructor
 * preallocates empty buckets for 5 ids, 4 levels and 2 branches. GetTower takes the most recently
 * pushed tower from the matching bucket. It instantiates the prefab from Resources when that
 * bucket is empty or outside those bounds. PushTower deactivates a tower and returns it to its
 * bucket.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
    public class TowerSpawner : SingletonMonoBehaviour<TowerSpawner>
    {
        #region Member
        /// <summary>
        /// Indexed as [id][level][branch]; each innermost list holds idle, inactive towers.
        /// </summary>
        List<List<List<List<BaseTower>>>> poolTower = new List<List<List<List<BaseTower>>>>();
        #endregion

        #region Constructor
        public TowerSpawner()
        {
            var numberOfTower = 5;
            var numberOfLevel = 4;
            var numberOfBranch = 2;

            for (int k = 0; k < numberOfTower; k++)
            {
                var l1 = new List<List<List<BaseTower>>>();
                for (int i = 0; i < numberOfLevel; i++)
                {
                    var l2 = new List<List<BaseTower>>();
                    for (int j = 0; j < numberOfBranch; j++)
                    {
                        var l3 = new List<BaseTower>();
                        l2.Add(l3);
                    }
                    l1.Add(l2);
                }
                poolTower.Add(l1);
            }
        }
        #endregion

        #region Function
        public BaseTower GetTower(int id, int level, int branch)
        {
            BaseTower b;
            // Each bound is checked in turn, so an id, level or branch beyond the preallocated
            // sizes, such as id 7, falls back to a fresh instance instead of throwing.
            if (id >= poolTower.Count)
            {
                b = InstantiateTower(id, level, branch);
            }
            else if (level >= poolTower[id].Count)
            {
                b = InstantiateTower(id, level, branch);
            }
            else if (branch >= poolTower[id][level].Count)
            {
                b = InstantiateTower(id, level, branch);
            }
            else if (poolTower[id][level][branch].Count == 0)
            {
                b = InstantiateTower(id, level, branch);
            }
            else
            {
                // Takes the last element, so each bucket behaves as a stack.
                b = poolTower[id][level][branch][poolTower[id][level][branch].Count-1];
                poolTower[id][level][branch].Remove(b);
            }
            
            // Both new and reused towers are activated and parented under the spawner.
            b.gameObject.SetActive(true);
            b.myTransform.parent = this.transform;
            return b;
        }

        BaseTower InstantiateTower(int id, int level, int branch)
        {
            // Loads the prefab for this id, level and branch by path on every call, and raises the
            // creation event only for new instances, not for pooled reuse.
            var go = (GameObject)Instantiate(Resources.Load(Constant.PrefabPath.Tower(id, level, branch)));
            var b = (BaseTower)go.GetComponent(typeof(BaseTower));
            EventManager.OnTowerObjectCreated(b);
            return b;
        } 

        public void PushTower(BaseTower tower)
        {
            tower.gameObject.SetActive(false);
            // Indexes the buckets directly, so the tower's id, level and branch must be within the
            // preallocated bounds. Clear keeps the buckets, so they remain valid afterwards.
            poolTower[tower.id][tower.level][tower.branch].Add(tower);
        }

        public void Clear()
        {
            // Drops the pooled towers but keeps the bucket structure. After this, GetTower
            // instantiates until towers are pushed again.
            foreach (var l1 in poolTower)
            {
                foreach (var l2 in l1)
                {
                    foreach (var l3 in l2)
                    {
                        l3.Clear();
                    }
                }
            }
        }

        #endregion

    }
}
