/*
 * Internal item type that adds no members to BaseItemData.
 */
using UnityEngine;

namespace LocalData
{
    class MapItemData : BaseItemData
    {
        public MapItemData()
        {

        }
    }
}
