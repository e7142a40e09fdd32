using UnityEngine;
using Unit;

namespace Bullet
{
    /// <summary>
    /// Base of every pooled projectile and area bullet. id is the pool index and the Resources id
    /// ("Bullets/bullet_{id}"); each bullet type has its own Init.
    /// </summary>
    public class BaseBullet : MonoBehaviour
    {
        public int id;
        public float damage;
        public BaseUnit shooter;
        public BaseUnit target;
        public Transform myTransform;

        /// <summary>
        /// Set on creation, since callers place a bullet through myTransform right after
        /// BulletSpawner.GetBullet.
        /// </summary>
        protected virtual void Awake()
        {
            myTransform = transform;
        }
    }
}
