/*
 * Stores the hero prefabs in an editor-created asset and gives callers the whole serialized array.
 */
using UnityEngine;
using Unit;

namespace AssetsDatabase
{
    [CreateAssetMenu(fileName = "hero", menuName = "GamePrefab/Hero", order = 1)]
    public class HerosAssets : ScriptableObject
    {
        [SerializeField]
        BaseHero[] heros;

        public HerosAssets() { }

        public BaseHero[] GetAllPrefabHero()
        {
            return heros;
        }
    }
}
