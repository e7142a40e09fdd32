/*
 * Stores the enemy prefabs in an editor-created asset and returns one of them by index, or returns
 * all of them.
 */
using UnityEngine;
using Unit;

namespace AssetsDatabase
{
    [CreateAssetMenu(fileName = "Enemy", menuName = "GamePrefab/Enemy", order = 1)]
    public class EnemiesAssets : ScriptableObject
    {
        [SerializeField]
        BaseEnemy[] enemies;

        public EnemiesAssets() { }

        public BaseEnemy GetEnemyPrefab(int enemyId)
        {
            // Only indexes from 0 to Length-1 return a prefab. With 4 enemies, ids -1 and 4 both
            // return null instead of throwing.
            if (enemyId < enemies.Length && enemyId >= 0)
            {
                return enemies[enemyId];
            }

            return null;
        }

        public BaseEnemy[] GetAllEnemyPrefab()
        {
            return enemies;
        }
    }
}
