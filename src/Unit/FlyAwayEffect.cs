/*
 * Launches a copy of a unit's sprite with a random physics push. The x force lies between minX and
 * maxX, with its sign from direction, and the y force between minY and maxY; for example,
 * direction -1 with minX 100 and maxX 200 gives an x from -200 to -100.
 */
using System;
using UnityEngine;
namespace Unit
{
  public class FlyAwayEffect: BaseEffect
  {
    public Rigidbody2D myRigidbody;
    public Transform go;
    [SerializeField]  private float minX;
    [SerializeField]  private float maxX;
    [SerializeField]  private float minY;
    [SerializeField]  private float maxY;
    public void Init(int direction, BaseUnit unit){
      myRenderer.sprite = unit.myRenderer.sprite;
      go.localPosition = unit.effectPoint*-1;
      Vector2 force;
      force = new Vector2();
      force.x = direction*UnityEngine.Random.Range(minX,maxX);
      force.y = UnityEngine.Random.Range(minY,maxY);
      myRigidbody.AddForce(force);
      myAnim.SetInteger(Animator.StringToHash("direction"),direction);
      base.Init();
    }
  }
}
