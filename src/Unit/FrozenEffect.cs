/*
 * Stun that also freezes the target visually: ordinary units get an ice material and a stopped
 * animator, towers only a stopped animator if they have one, and each case shows its own sprite.
 */
using UnityEngine;
namespace Unit
{
public class FrozenEffect: StunEffect
  {
    public Material iceColor;
    public Material defaultMat;

    public Sprite[] spr;
    public override void Init ()
    {
      base.Init ();
      if(isAcceptable){
        if(!(target is BaseTower)){
          // Saved so that Expire can put the unit's own material back.
          defaultMat = target.myRenderer.material;
          target.myRenderer.material = iceColor;          
          target.myAnim.speed = 0;
          this.myRenderer.sprite = spr[0];
        }else{
         if(target.myAnim) {
           target.myAnim.speed = 0;
         }
         myRenderer.sprite = spr[1];
        }
      }
    }
    public override void Expire ()
    {
      if(!(target is BaseTower)){
        target.myRenderer.material = defaultMat;
        // Sets the speed to 1 rather than to whatever value it had before freezing.
        target.myAnim.speed = 1;
      }else{
       if(target.myAnim) {
         target.myAnim.speed = 1;
       }
      }
      base.Expire ();
    }
    }
}
