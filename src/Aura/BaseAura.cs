using UnityEngine;

namespace Aura
{
    /// <summary>
    /// Base of the pooled auras a tower places; id is the pool index and the Resources id
    /// ("Aura/aura_{id}").
    /// </summary>
    public class BaseAura : MonoBehaviour
    {
        public int id;
        public Transform myTransform;

        protected virtual void Awake()
        {
            myTransform = transform;
        }

        /// <summary>
        /// Ends the aura and returns it to the pool.
        /// </summary>
        public virtual void DestroyAura()
        {
            AuraSpawner.Instance.PushAura(this);
        }
    }
}
