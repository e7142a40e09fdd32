using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unit
{
    /// <summary>
    /// Trigger area that keeps the units inside it in list and tells its owner through the two
    /// delegates. Dead units are not pruned here; the owners remove them.
    /// </summary>
    public class RangeUnit : MonoBehaviour
    {
        public List<BaseUnit> list = new List<BaseUnit>();
        public CircleCollider2D myCircle;
        // Plain delegate fields: some owners assign them with =, others add with +=.
        public Action<BaseUnit> EnemyInRange;
        public Action<BaseUnit> EnemyOutRange;

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            if (unit == null)
            {
                return;
            }
            list.Add(unit);
            if (EnemyInRange != null)
            {
                EnemyInRange(unit);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            if (unit == null)
            {
                return;
            }
            list.Remove(unit);
            if (EnemyOutRange != null)
            {
                EnemyOutRange(unit);
            }
        }
    }
}
