using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A toggle of the menus: turning it on plays a click sound and a short punch, each unless switched off.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class BaseToggleUI : MonoBehaviour
{
    public Toggle toggle;
    public bool IsAnimation = true;
    public bool IsSound = true;

    private void Awake()
    {
        if (toggle == null)
        {
            toggle = GetComponent<Toggle>();
        }
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    public virtual void OnValueChanged(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (IsSound)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.CLICK);
        }
        if (IsAnimation)
        {
            transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 10, 1f);
        }
    }

    public virtual void Select()
    {
        toggle.isOn = true;
    }
}
