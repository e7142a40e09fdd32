/*
 * Stops a unit from acting by setting isStun, with per-type handling: heroes refresh their UI,
 * enemies reset their move animation, and enemies and soldiers switch to idle. Expire clears the
 * flag; it resumes movement only for a living, active enemy still in MOVE state, or calls
 * ExpireStun for a hero.
 */
using UnityEngine;
namespace Unit
{
  public class StunEffect: DynamicEffect{
    public override void Init ()
    {
       base.Init ();
       if(isAcceptable && target != null){
          if (target is BaseHero) {
             target.isStun = true;
              (target as BaseHero).UpdateUI ();
          } else if (target is BaseEnemy) {
          (target as BaseEnemy).ResetAnimMove ();
             target.myAnim.SetTrigger (ConstantAnim.IDLE);
          } else if(target is Soldier){
              target.myAnim.SetTrigger(ConstantAnim.IDLE);
          }
          // Set for every unit type, not only for heroes.
          target.isStun = true;
       }
    }
    public override void Expire ()
    {
      if (target != null) {
          target.isStun = false;
          if (target is BaseEnemy) {
              var enemy = (target as BaseEnemy);
              if (!enemy.isDead && enemy.AIState == BaseEnemy.AI_STATE.MOVE && enemy.gameObject.activeSelf)
                  enemy.myAnim.SetTrigger(ConstantAnim.MOVE);
          } else if (target is BaseHero) {
            (target as BaseHero).ExpireStun ();
          }
      }
      base.Expire ();
    }
  }
}
