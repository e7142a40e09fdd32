using UnityEngine;
using Unit;

namespace Bullet
{
    /// <summary>
    /// Ground shock (the yeti's smash) that runs along x for range units at speed, hitting each
    /// ground unit of the player's side it passes with the prefab's damage.
    /// </summary>
    public class BlowUp : BaseBullet
    {
        public float speed = 4f;
        private int direction;
        private float distanceLeft;

        /// <param name="direction">+1 runs right, -1 left.</param>
        public void Init(int direction, float range)
        {
            this.direction = direction;
            distanceLeft = range;
            Vector3 s = myTransform.localScale;
            s.x = Mathf.Abs(s.x) * direction;
            myTransform.localScale = s;
            gameObject.layer = ConstantLayer.ally_only;
        }

        private void Update()
        {
            float step = speed * Time.deltaTime;
            if (step >= distanceLeft)
            {
                myTransform.position += new Vector3(direction * distanceLeft, 0f, 0f);
                gameObject.layer = ConstantLayer.nothing;
                BulletSpawner.Instance.PushBullet(this);
                return;
            }
            distanceLeft -= step;
            myTransform.position += new Vector3(direction * step, 0f, 0f);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            if (!bu.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
            {
                bu.EventGetAttacked(damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.AOE, shooter, bu);
            }
        }
    }
}
