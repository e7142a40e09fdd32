/*
 * Forwards 2D trigger enter and exit events to the host as enemies entering or leaving range,
 * through HasRangeUnit; which colliders can trigger it depends on this object's layer, which hosts
 * such as Soldier switch to turn detection off and on.
 */
using UnityEngine;

namespace Unit 
{
    public class range : MonoBehaviour
    {
        public BaseUnit myHost;
        private HasRangeUnit myHostInterface;
        public CircleCollider2D myCircle;

        void Awake() 
        {
            myHostInterface = (HasRangeUnit)myHost;
        }

        void OnTriggerEnter2D(Collider2D other) 
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            if (myHostInterface != null)
            {
                myHostInterface.OnDetectEnemyInRange(unit);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            if (myHostInterface != null)
            {
                myHostInterface.OnEnemyGetOutRange(unit);
            }
        }
    }    
}
