/*
 * Slows enemies only, scaling their move speed and animation by a factor derived from ratio, and
 * resets both on Expire.
 */
using UnityEngine;
namespace Unit
{
  public class SlowEffect: DynamicEffect
  {
    public float ratio;
    public override void Init ()
    {
    	base.Init ();
    	if (isAcceptable) {
        // Turns a percent into a multiplier; for example, 30 becomes 0.7.
        ratio = Mathf.Abs(1 - ratio * 0.01f);
    	    if(target is BaseEnemy){
    	      target.moveSpeed*=ratio;
    	      target.myAnim.SetFloat (ConstantAnim.MOVE_SPEED, target.myAnim.speed*ratio);
    	    }
    	} 
    }
    public override void Expire ()
    {
    	if(target is BaseEnemy){
    	   if(target.gameObject.activeSelf){
          target.myAnim.SetFloat (ConstantAnim.MOVE_SPEED, 1);
    	   }
    	   // Resets to full speed rather than undoing only this effect's factor.
    	   target.moveSpeed = target.maxMoveSpeed;
    	}
    	base.Expire ();
    }
  }
}
