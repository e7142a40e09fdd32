/*
 * Starts every listed animator together with the base effect; StopEffect cancels pending invokes
 * and calls PushEffect early.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Unit
{
  public class SpreadEffect: BaseEffect{
    public List<Animator> list = new List<Animator>();
    public override void Init ()
    {
      base.Init ();
      foreach (var anim in list) {
        anim.SetTrigger(ConstantAnim.IDLE);
      }
    }
    public void StopEffect(){
      CancelInvoke ();
      PushEffect ();
    }
  }

}
