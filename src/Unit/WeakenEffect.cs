/*
 * Lowers a unit's melee and ranged damage ranges by a fraction of their averages for a given time,
 * and adds the same amounts back on Expire.
 */
using System;
using UnityEngine;
namespace Unit
{
  public class WeakenEffect: DynamicEffect{
    [Range(0,1)] public float weakenAmount;

    float damageReduce, rangedDamageReduce;
    public void Init(BaseUnit target, float amount, float time){
      this.target = target;
      this.weakenAmount = amount;
      this.liveTime = time;
      base.Init ();
        if (isAcceptable) {
            // The cut is the average times amount; for example, min 10, max 20 and amount 0.3
            // lower both ends by 4.5, to 5.5 and 15.5.
            damageReduce = (target.minDamage + target.maxDamage) / 2*weakenAmount;
            rangedDamageReduce = (target.minRangedDamage + target.maxRangedDamage)/2*weakenAmount;
            target.minDamage -= damageReduce;
            target.maxDamage -= damageReduce;
            target.minRangedDamage -= rangedDamageReduce;
            target.maxRangedDamage -= rangedDamageReduce;
        }
    }
    public override void Expire ()
    {
      target.minDamage += damageReduce;
      target.maxDamage += damageReduce;
      target.minRangedDamage += rangedDamageReduce;
      target.maxRangedDamage += rangedDamageReduce;
      base.Expire ();
    }
  }
}
