/*
 * Keeps five separate prefab arrays, one for each tower type, in a single editor-created asset.
 * Each getter returns its serialized array by reference, so a caller that changes an element
 * changes the asset's array.
 */
using UnityEngine;
using Unit;

namespace AssetsDatabase
{
    [CreateAssetMenu(fileName = "Tower", menuName = "GamePrefab/Tower", order = 1)]
    public class TowersAssets : ScriptableObject
    {
        [SerializeField]
        private ArcherTower[] archerTower;
        [SerializeField]
        private BarrackTower[] barrackTower;
        [SerializeField]
        private MageTower[] mageTower;
        [SerializeField]
        private GolemTower[] golemTower;
        /// <summary>
        /// The field name stays elfBarrackTower even though it holds ElfSentinelTower prefabs;
        /// GetAllElfSentinePrefab reads it.
        /// </summary>
        [SerializeField]
        private ElfSentinelTower[] elfBarrackTower;

        public TowersAssets() { }

        public ArcherTower[] GetAllPrefabArcher()
        {
            return archerTower;
        }

        public BarrackTower[] GetAllPrefabBarrack()
        {
            return barrackTower;
        }

        public MageTower[] GetAllPrefabMage()
        {
            return mageTower;
        }

        public GolemTower[] GetallPrefabGolem()
        {
            return golemTower;
        }

        public ElfSentinelTower[] GetAllElfSentinePrefab()
        {
            return elfBarrackTower;
        }
    }
}
