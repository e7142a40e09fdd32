/*
 * Falling meteor. Init places it at des offset by direction and aims it back along the fall, and
 * Update moves it toward des at speed units per second. On arrival it switches to the given layer
 * so its circle hits units, spawns the impact effect, hides its sprite and returns to the pool
 * half a second later. Its hits carry no shooter.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class Meteor : BaseBullet
    {
        private Vector3 des;
        public BaseEffect myEffect;
        public float speed;
        public CircleCollider2D myCollider;
        public SpriteRenderer myRenderer;
        public Sprite originSprite;
        private int layer;
        protected bool isFlying;
        protected bool stopLife;

        public void Init(Vector3 des, Vector3 direction, float damage, float radius, int layer)
        {
            this.des = des;
            // The meteor starts at des + direction and falls along -direction, so direction (0, 5)
            // drops it from 5 units above.
            this.myTransform.position = des + direction;
            this.damage = damage;
            this.myCollider.radius = radius;
            this.layer = layer;
            this.isFlying = true;
            this.stopLife = false;
            this.gameObject.layer = ConstantLayer.nothing;
            this.myRenderer.sprite = originSprite;

            Vector3 dir = -direction;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Adding 90° turns the sprite's local down axis along the fall direction.
            this.myTransform.rotation = Quaternion.Euler(0, 0, angle + 90);
        }

        private void Update()
        {
            if (isFlying)
            {
                // When less than one frame's step remains, it snaps to des: at speed 20 and 0.02 s
                // per frame, that happens within 0.4 units.
                if(Vector3.Distance(myTransform.position, des) < Time.deltaTime * speed)
                {
                    myTransform.position = des;
                    gameObject.layer = layer;
                    isFlying = false;
                    SoundManager.Instance.PlayItemMeteor();
                    BaseEffect be = EffectSpawner.Instance.GetEffect(myEffect.id);
                    be.myTransform.position = des;
                    be.Init();
                    myRenderer.sprite = null;
                    Invoke("PushBullet", 0.5f);
                }
                else
                {
                    myTransform.position = Vector3.MoveTowards(myTransform.position, des, Time.deltaTime * speed);
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit bu = other.GetComponent(typeof(BaseUnit)) as BaseUnit;
            bu.EventGetAttacked(damage, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.RANGED, null, bu);
        }

        private void PushBullet()
        {
            BulletSpawner.Instance.PushBullet(this);
        }
    }
}
