/*
 * Damage-over-time effect tied to attacks: while attached, it listens to the target's OnAttack
 * event, and each time that event fires it deals damageBleed as direct damage to the attacker
 * argument.
 */
using MovementEffects;
using UnityEngine;
using Unit;
namespace Unit
{
public class BleedEffect : DynamicEffect
  {
    public float damageBleed;
    public override void Init()
    {
    base.Init ();
      // Subscribes only when no effect already on the target rejected this one during base.Init.
      if(isAcceptable)
        target.OnAttack+=HandleOnAttack;
    }
    public override void Expire ()
    {
      target.OnAttack-=HandleOnAttack;
      base.Expire ();
    }
  void HandleOnAttack (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
    {
    attacker.EventGetAttacked(damageBleed,BaseUnit.DAMAGE_TYPE.DIRECT,BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME,null,attacker);
    }
  }
}
