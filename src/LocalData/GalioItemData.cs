/*
 * Item data type that adds only a read-only HeroId to the cooldown fields of ItemBaseItemData.
 */
using UnityEngine;

namespace LocalData
{
    public class GalioItemData : ItemBaseItemData
    {
        private int heroId;

        public GalioItemData()
        {

        }

        public int HeroId
        {
            get { return 1; }
        }
    }
}
