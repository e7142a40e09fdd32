/*
 * Usable item that drops numOfMeteor pooled meteors around a point, one every 0.15 seconds,
 * through a MEC coroutine tagged with this object's instance id. SetData copies count, damage,
 * spread and radius only from MeteorItemData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Bullet;
using MovementEffects;
namespace Item
{
    public class MeteorItem : BaseItem
    {
        public Bullet.Meteor myMeteor;
        public int numOfMeteor;
        public float damage;
        public float AoE;
        public float radius;

        public override void Init(Vector3 pos)
        {
            Timing.RunCoroutine(MeteorFall(pos), Segment.Update, GetInstanceID().ToString());
        }

        /// <summary>
        /// Each meteor is placed at a random x and y offset within plus or minus AoE of the target,
        /// so with 5 meteors the last one spawns 0.6 seconds after the first.
        /// </summary>
        private IEnumerator<float> MeteorFall(Vector3 pos)
        {
            for (int i = 0; i < numOfMeteor; i++)
            {
                Meteor temp = (Meteor)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(myMeteor.id);
                temp.Init(pos + new Vector3(Random.Range(-AoE, AoE), Random.Range(-AoE, AoE)), new Vector3(0, 10f, 0), damage, radius, 11);
                yield return Timing.WaitForSeconds(0.15f);
            }
        }

        public override void SetData(LocalData.ItemBaseItemData data)
        {
            base.SetData(data);
            LocalData.MeteorItemData customData = data as LocalData.MeteorItemData;
            if (customData == null)
            {
                return;
            }
            this.numOfMeteor = customData.NumOfMeteor;
            this.damage = customData.Damage;
            this.AoE = customData.AoE;
            this.radius = customData.Radius;
        }
    }
}
