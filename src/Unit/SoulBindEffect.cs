/*
 * Stun drawn as a beam from startPoint to the target: the beam is rotated toward startPoint and
 * stretched to the distance between them, and the effect ends when the target is deactivated.
 */
using UnityEngine;
namespace Unit
{
  public class SoulBindEffect: StunEffect{
    public Transform light;
    public SpriteRenderer lightRender;
    public void Init(Vector3 startPoint, BaseUnit target){
      this.target = target;
      this.Init ();
        if(isAcceptable){
          myTransform.position = target.myTransform.position + target.effectPoint;
          Vector2 difference = (startPoint-this.myTransform.position);
          // For example, a difference of (3, 4) gives about 53.13 degrees and a beam length of 5.
          float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
          light.rotation = Quaternion.Euler(0f, 0f, rotationZ);
          lightRender.size = new Vector2(difference.magnitude,0.2f);
        }
    }
    public override void Expire ()
    {
      base.Expire ();
      // Cleared after base.Expire so that Update stops checking this unit.
      target = null;
    }
    private void Update(){
      if (target && !target.gameObject.activeInHierarchy) {
        OnGetRemove();
      }
    }
  }
}
