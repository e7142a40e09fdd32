using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Unit
{
    /// <summary>
    /// Pools inactive enemies by id. Every enemy handed out takes its stats anew from the enemy
    /// table of the battle's difficulty, so a wave's upgrade does not carry over to its next use.
    /// </summary>
    public class EnemySpawner : SingletonMonoBehaviour<EnemySpawner>
    {
        Dictionary<int, List<BaseEnemy>> poolEnemy = new Dictionary<int, List<BaseEnemy>>();
        LocalDataType enemyTable = LocalDataType.EnemyNormal;

        /// <summary>
        /// Level 0 uses the normal enemy table; every other level uses the hard one.
        /// </summary>
        public void SetEnemyType()
        {
            enemyTable = Gameplay.GameData.Instance.level == 0 ? LocalDataType.EnemyNormal : LocalDataType.EnemyHard;
        }

        public void PreLoadEnemy(int id)
        {
            PushEnemy(GetEnemy(id));
        }

        public BaseEnemy GetEnemy(int id)
        {
            BaseEnemy enemy;
            List<BaseEnemy> list;
            if (poolEnemy.TryGetValue(id, out list) && list.Count > 0)
            {
                enemy = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
            else
            {
                enemy = InstantiateEnemy(id);
            }
            enemy.SetData(BaseData.Instance.GetLocalData<LocalData.BaseEnemyData>(enemyTable, id));
            enemy.gameObject.SetActive(true);
            enemy.myTransform.parent = transform;
            return enemy;
        }

        /// <summary>
        /// Enemies come from "Enemies/enemy_id"; an id with no prefab there is looked for under
        /// "Boss/boss_id".
        /// </summary>
        BaseEnemy InstantiateEnemy(int id)
        {
            BaseEnemy prefab = Resources.Load<BaseEnemy>(Constant.PrefabPath.Enemy(id));
            if (prefab == null)
            {
                prefab = Resources.Load<BaseEnemy>(Constant.PrefabPath.Boss(id));
            }
            return Instantiate(prefab);
        }

        public void PushEnemy(BaseEnemy enemy)
        {
            enemy.gameObject.SetActive(false);
            List<BaseEnemy> list;
            if (!poolEnemy.TryGetValue(enemy.id, out list))
            {
                list = new List<BaseEnemy>();
                poolEnemy[enemy.id] = list;
            }
            if (!list.Contains(enemy))
            {
                list.Add(enemy);
            }
        }
    }
}
