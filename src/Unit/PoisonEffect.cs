/*
 * Damage-over-time effect that hits the target once per second, with the first tick at once, until
 * Expire cancels it.
 */
using UnityEngine;


namespace Unit{
  public class PoisonEffect: DynamicEffect{
    public float damagePerSec;
    public bool isBurn;
    public override void Init ()
    {
      base.Init ();
      if(isAcceptable){
        if(isBurn){
          // A burn reads damagePerSec as a fraction of max health; for example, 0.02 on 500 max
          // health deals 10 a tick.
          damagePerSec = target.maxHealth*damagePerSec;
        }
      InvokeRepeating ("Poisoning", 0, 1);
      }
    }
    public override void Expire ()
    {
      CancelInvoke ("Poisoning");
      base.Expire ();
    }
    private void Poisoning(){
      if (target && !target.isDead) {
      target.EventGetAttacked (damagePerSec, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, target);;
    }
    }
  }
}
