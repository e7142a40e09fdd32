/*
 * Pickup popup that shows a gem or gold icon with a "+ n" label, plays the gem pickup sound only
 * for gems, and then runs the base effect start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemEffect : Unit.BaseEffect
{
    public enum TYPE
    {
        GEM,
        GOLD
    }
    public Text textUI;
    public Image unit;
    public Sprite gemImage;
    public Sprite goldImage;
    public void Init(int number, TYPE type)
    {
        if (type == TYPE.GEM)
        {
            this.unit.sprite = this.gemImage;
            SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.GEM_PICK);
        }
        else
        {
            this.unit.sprite = this.goldImage;
        }

        this.textUI.text = "+ " + number;
        base.Init();
    }
}
