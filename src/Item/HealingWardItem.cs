/*
 * Usable item that places a healing ward from the bullet pool at the given position. healPerSec is
 * assigned to the ward as a field, while range and duration are passed through its Init call.
 * SetData copies the three heal values only when the data is HealingWardItemData; any other data
 * updates just the base cooldown and name.
 */
using UnityEngine;
using Bullet;
namespace Item
{
    public class HealingWardItem : BaseItem
    {
        public float healRange;
        public float healTime;
        public float healPerSec;

        public Bullet.HealingWard myWard;

        public override void Init(Vector3 position)
        {
            HealingWard healWard = (HealingWard)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(myWard.id);
            healWard.myTransform.position = position;
            healWard.healPerSec = healPerSec;
            healWard.Init(healRange, healTime);
        }

        public override void SetData(LocalData.ItemBaseItemData data)
        {
            base.SetData(data);
            LocalData.HealingWardItemData customData = data as LocalData.HealingWardItemData;
            if (customData == null)
            {
                return;
            }
            this.healRange = customData.HealRange;
            this.healTime = customData.HealTime;
            this.healPerSec = customData.HealPerSec;
        }
    }
}
