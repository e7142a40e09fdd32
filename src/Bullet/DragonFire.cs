/*
 * Fire stream that damages the non-flying BaseUnits inside its trigger on a fixed tick. The enter
 * and exit handlers keep the enemies list in step with the area. Init aims and stretches the
 * stream and starts a repeating DealDamage every 0.25 seconds. Stop ends the ticks, plays the stop
 * animation and deactivates the object a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using Unit;

namespace Bullet
{
    public class DragonFire : BaseBullet
    {
        public Animator myAnim;
        public Transform fireStreamTransform;
        public List<BaseUnit> enemies;

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit temp = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            if (!temp.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
            {
                // Flying units are never added, so the ticks skip them.
                enemies.Add(temp);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit temp = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            enemies.Remove(temp);
        }

        private void DealDamage()
        {
            for(int count = 0; count < enemies.Count; count++)
            {
                enemies[count].EventGetAttacked(damage, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, shooter, enemies[count]);
            }
        }

        private void PushBullet()
        {
            // Only deactivates the object; it is not handed to BulletSpawner's pool.
            gameObject.SetActive(false);
        }

        public void Init(float damage, Vector3 start, Vector3 des)
        {
            enemies.Clear();
            // At four ticks a second with a quarter of the damage each, the given damage becomes a
            // per-second total: 100 gives 25 per tick.
            this.damage = damage / 4f;
            myTransform.position = des;

            Vector2 dir = start - des;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            fireStreamTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            // The stream is scaled to half the distance between the points: 6 units apart gives an
            // x scale of 3.
            fireStreamTransform.localScale = new Vector3(dir.magnitude / 2f, 1f, 1f);
            myAnim.SetTrigger(ConstantAnim.IDLE);

            InvokeRepeating("DealDamage", 0.25f, 0.25f);
        }

        public void Stop()
        {
            CancelInvoke();
            myAnim.SetTrigger(Animator.StringToHash("stop"));
            Invoke("PushBullet", 1f);
        }
    }
}
