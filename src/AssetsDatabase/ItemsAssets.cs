/*
 * Stores the item prefabs in an editor-created asset and gives callers the whole serialized array.
 */
using UnityEngine;
using Item;

namespace AssetsDatabase
{
    [CreateAssetMenu(fileName = "Item", menuName = "GamePrefab/Item", order = 1)]
    public class ItemsAssets : ScriptableObject
    {
        [SerializeField]
        BaseItem[] items;

        public ItemsAssets() { }

        public BaseItem[] GetAllPrefabItem()
        {
            return items;
        }
    }
}
