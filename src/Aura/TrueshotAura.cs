using System.Collections.Generic;
using UnityEngine;
using Unit;

namespace Aura
{
    /// <summary>
    /// Night elf tower aura: archer towers inside its circle (the owner included) get
    /// critChanceBonus more crit chance for the tower and its archers, and rangePercentBonus
    /// percent more detection range. Leaving the circle or the aura's end takes both back.
    /// </summary>
    public class TrueshotAura : BaseAura
    {
        public CircleCollider2D myCircle;
        private int critChanceBonus;
        private float rangePercentBonus;
        private readonly List<ArcherTower> towers = new List<ArcherTower>();

        public void Init(NightElfTower owner, float radius, int level, int critChanceBonus, float rangePercentBonus)
        {
            this.critChanceBonus = critChanceBonus;
            this.rangePercentBonus = rangePercentBonus;
            myCircle.radius = radius;
            gameObject.layer = ConstantLayer.tower_only;
        }

        public override void DestroyAura()
        {
            gameObject.layer = ConstantLayer.nothing;
            foreach (ArcherTower t in towers)
            {
                Apply(t, -1);
            }
            towers.Clear();
            base.DestroyAura();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            ArcherTower t = other.GetComponent(typeof(ArcherTower)) as ArcherTower;
            if (t && !towers.Contains(t))
            {
                towers.Add(t);
                Apply(t, 1);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            ArcherTower t = other.GetComponent(typeof(ArcherTower)) as ArcherTower;
            if (t && towers.Remove(t))
            {
                Apply(t, -1);
            }
        }

        /// <summary>
        /// sign 1 gives the bonus, -1 takes it back.
        /// </summary>
        private void Apply(ArcherTower t, int sign)
        {
            t.critChance += sign * critChanceBonus;
            foreach (Archer a in t.myArchers)
            {
                a.critChance += sign * critChanceBonus;
            }
            t.myRange.myCircle.radius += sign * t.maxAttackRange * rangePercentBonus / 100f;
        }
    }
}
