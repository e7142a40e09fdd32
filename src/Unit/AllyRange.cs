/*
 * Forwards 2D trigger enter and exit events from this object's collider to the host as allies
 * entering or leaving range, passing the other collider's BaseUnit through the HasAllyRangeUnit
 * interface. The host is cast once in Awake, so myHost must be assigned before then.
 */
using UnityEngine;

namespace Unit
{
    public class AllyRange : MonoBehaviour
    {
        public BaseUnit myHost;
        private HasAllyRangeUnit myHostInterface;
        public CircleCollider2D myCircle;

        void Awake()
        {
            myHostInterface = (HasAllyRangeUnit)myHost;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            if (myHostInterface != null)
            {
                myHostInterface.OnDetectAllyInRange(unit);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            if (myHostInterface != null)
            {
                myHostInterface.OnAllyGetOutRange(unit);
            }
        }
    }
}
