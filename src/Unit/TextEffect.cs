/*
 * Combat popup that shows a sprite picked at random from the array for the given text type, tilted
 * by a random angle. It calls PushEffect after liveTime and does not run the base Init. ATK_SPEED
 * uses a single fixed sprite instead of an array.
 */
using System;
using UnityEngine;
namespace Unit
{
  public class TextEffect: BaseEffect
  {
    public enum TEXT_TYPE
    {
      EXPLODE,
      MAGIC,
      BOW,
      MELEE,
      CRIT,
      HEADSHOT,
      ATK_SPEED
    }
    public Sprite[] explodeText;
    public Sprite[] magicText;
    public Sprite[] bowText;
    public Sprite[] meleeText;
    public Sprite[] critText;
    public Sprite[] headshotText;
    public Sprite atkSpeedText;
    public void Init(TEXT_TYPE type){
      // Every array used must hold at least one sprite, since the int Random.Range returns 0 for
      // an empty one and the index would then be out of range.
      switch (type) {
          case TEXT_TYPE.BOW:
              myRenderer.sprite = bowText[UnityEngine.Random.Range(0, bowText.Length)];
              break;
          case TEXT_TYPE.CRIT:
              myRenderer.sprite = critText[UnityEngine.Random.Range(0, critText.Length)];
              break;
          case TEXT_TYPE.EXPLODE:
              myRenderer.sprite = explodeText[UnityEngine.Random.Range(0, explodeText.Length)];
              break;
          case TEXT_TYPE.MAGIC:
              myRenderer.sprite = magicText[UnityEngine.Random.Range(0, magicText.Length)];
              break;
          case TEXT_TYPE.MELEE:
              myRenderer.sprite = meleeText[UnityEngine.Random.Range(0, meleeText.Length)];
              break;
          case TEXT_TYPE.ATK_SPEED:
              myRenderer.sprite = atkSpeedText;
              break;
          case TEXT_TYPE.HEADSHOT:
              myRenderer.sprite = headshotText[UnityEngine.Random.Range(0, headshotText.Length)];
              break;
      }
      // Int Random.Range excludes the top, so the tilt is a whole number of degrees from -20 to
      // 20.
      myTransform.rotation = Quaternion.Euler(0,0,UnityEngine.Random.Range(-20,21));
      myAnim.SetTrigger(ConstantAnim.IDLE);
      Invoke("PushEffect",liveTime);
    }
  }
}
