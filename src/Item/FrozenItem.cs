/*
 * Usable item that takes a FrostNova from the bullet pool by the prefab's id, moves it to the
 * target, gives it this item's slowTime and initialises it. SetData reads slowTime only from
 * FrozenItemData; other data changes just the base fields.
 */
using UnityEngine;
using Bullet;
namespace Item
{
    public class FrozenItem : BaseItem
    {
        public Bullet.FrostNova myBullet;
        public float slowTime;

        public override void Init(Vector3 pos)
        {
            FrostNova frostNova = (FrostNova)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(myBullet.id);
            frostNova.myTransform.position = pos;
            frostNova.slowTime = slowTime;
            frostNova.Init();

        }

        public override void SetData(LocalData.ItemBaseItemData data)
        {
            base.SetData(data);
            LocalData.FrozenItemData customData = data as LocalData.FrozenItemData;
            if (customData == null)
            {
                return;
            }
            this.slowTime = customData.SlowTime;
        }
    }
}
