/*
 * Damages ground units standing in the trigger four times a second. Entering units other than
 * flyers are added to victim and given effect 58. Leaving units are dropped from victim and lose
 * every effect with id 58. DealDamage, repeated from Start, hits each listed unit.
 */
using UnityEngine;
using System.Collections.Generic;

using Unit;

namespace Environments
{
    public class ToxicArea : MonoBehaviour
    {
        public float damagePerSec;
        float dmg;
        List<BaseUnit> victim = new List<BaseUnit>();

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit u = other.GetComponent<BaseUnit>();
            // Flyers are skipped, so they take no damage here.
            if (u == null || u.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
            {
                return;
            }
            victim.Add(u);
            DynamicEffect e = (DynamicEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(58);
            e.target = u;
            e.Init();
        }

        void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit u = other.GetComponent<BaseUnit>();
            if (u == null)
            {
                return;
            }
            victim.Remove(u);
            for (int i = 0; i < u.myEffects.Count; i++)
            {
                if (u.myEffects[i].id == 58)
                {
                    u.myEffects[i].OnGetRemove();
                }
            }
        }
        void Start()
        {
            // Splits the per-second rate over four ticks: damagePerSec 20 deals 5 every 0.25 s,
            // starting after 1 s.
            dmg = damagePerSec / 4;
            InvokeRepeating("DealDamage", 1, .25f);
            gameObject.layer = ConstantAnim.AllyAndEnemy;
        }

        void DealDamage()
        {
            for (int i = 0; i < victim.Count; i++)
            {
                victim[i].EventGetAttacked(dmg, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, victim[i]);
            }

        }
    }
}
