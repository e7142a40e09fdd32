/*
 * Pools Soldier objects by id so released soldiers are reused instead of loaded again. GetSoldier
 * takes the most recently pushed soldier of that id and reactivates it, or instantiates the prefab
 * when that pool is empty or the id has none; PushSoldier deactivates a soldier and stores it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
    public class SoldierSpawner : SingletonMonoBehaviour<SoldierSpawner>
    {
        private List<List<Soldier>> poolSoldier = new List<List<Soldier>>();

        public SoldierSpawner()
        {
            // Six pools, for ids 0 to 5; GetSoldier never pools larger ids.
            for (int i = 0; i < 6; i++)
            {
                List<Soldier> list = new List<Soldier>();

                poolSoldier.Add(list);
            }
        }

        public Soldier GetSoldier(int id)
        {
            Soldier soldier = null;

            if (id >= poolSoldier.Count)
            {
                soldier = InstantiateSoldier(id);
            }
            else
            {
                if (poolSoldier[id].Count == 0)
                {
                    soldier = InstantiateSoldier(id);
                }
                else
                {
                    soldier = poolSoldier[id][poolSoldier[id].Count - 1];
                    soldier.gameObject.SetActive(true);

                    poolSoldier[id].Remove(soldier);
                }
            }

            soldier.myTransform.parent = transform;

            return soldier;
        }

        private Soldier InstantiateSoldier(int id)
        {
            // Loads the prefab from Resources on each call; creation is announced through
            // EventManager, which reused soldiers skip.
            GameObject obj = (GameObject)Instantiate(Resources.Load(Constant.PrefabPath.Soldier(id)));
            Soldier soldier = (Soldier)obj.GetComponent(typeof(Soldier));

            EventManager.OnSoldierObjectCreated(soldier);

            return soldier;
        }

        public void PushSoldier(Soldier soldier)
        {
            soldier.gameObject.SetActive(false);

            // Indexes by soldier.id, so id must be below the pool count.
            poolSoldier[soldier.id].Add(soldier);
        }

        public void Clear()
        {
            foreach (List<Soldier> list in poolSoldier)
            {
                // Only empties the lists; pooled objects are not destroyed.
                list.Clear();
            }
        }
    }
}
