/*
 * Speech bubble effect. The short Init sets the text and starts the effect; the long Init colors
 * the bubble and text first, then picks a corner by passing the enum's integer to the animator.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Unit
{
  public class DialogEffect: BaseEffect
  {
    public Color dialogColor, textColor;
    public enum DIALOG_POSITION{
      UP_LEFT,
      UP_RIGHT,
      BOTTOM_LEFT,
      BOTTOM_RIGHT
    }
    public Text myText;
    public string content;
    public void Init(string content){
      this.content = content;
      this.myText.text = content;
      base.Init ();
    }
    public void Init(string content, Color dialogColor, Color textColor, DIALOG_POSITION pos){
      this.myRenderer.color = dialogColor;
      this.myText.color = textColor;
      this.Init (content);
      // For example, BOTTOM_RIGHT sets pos to 3.
      this.myAnim.SetInteger ("pos", (int)pos);
    }
    
  }
}
