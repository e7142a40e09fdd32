/*
 * Silences the target and cuts its armor and resistance by percentages of their maxima for
 * liveTime, then restores the same amounts on Expire.
 */
using UnityEngine;
namespace Unit
{
  public class SilentEffect: DynamicEffect
  {
    public float armorReduced;
    public float resistReduced;
    public void Init(float armorReducedPercent, float resistReducedPercent, float liveTime, BaseUnit target){
      // Target and liveTime are set before base.Init, which positions the effect and schedules
      // Expire from them.
      this.target = target;
      this.liveTime = liveTime;
      // Percent of the maximum; for example, 40 max armor with 25 percent gives 10.
      armorReduced = target.maxArmor*armorReducedPercent/100;
      resistReduced = target.maxResistance*resistReducedPercent/100;
      base.Init ();
      if(isAcceptable){
                target.armor -= armorReduced;
                target.resistance -= resistReduced;
                target.isSilent = true;
      }
    }
    
    public override void Expire ()
    {
      target.armor += armorReduced;
      target.resistance += resistReduced;
      target.isSilent = false;
      base.Expire ();
    }
  }

}
