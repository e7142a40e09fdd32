/*
 * Base for usable items: subclasses override Init to spawn their effect at a position, and SetData
 * copies cooldown and name from item data, ignoring null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Item
{
    public class BaseItem : MonoBehaviour
    {
        public int id = 0;
        public string myName;
        public float cooldown;
        public int cost;
        public Sprite myIcon;
        public string description;

        public virtual void Init(Vector3 position)
        {
        }

        public virtual void SetData(LocalData.ItemBaseItemData data)
        {
            if (data == null)
            {
                return;
            }
            this.cooldown = data.Cooldown;
            this.myName = data.MyName;
        }
    }
}
