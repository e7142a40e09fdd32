using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button of the menus: a click on its Button plays the button's sound and a short punch.
/// </summary>
[RequireComponent(typeof(Button))]
public class BaseButtonUI : MonoBehaviour
{
    public SoundManager.UI_SOUND TypeSound = SoundManager.UI_SOUND.CLICK;

    protected Button btn;

    private void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OnClickBtn);
    }

    public virtual void OnEnable()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void OnClickBtn()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(TypeSound);
        PlayAnimationClick();
    }

    public virtual void PlayAnimationClick()
    {
        transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 10, 1f);
    }

    /// <summary>
    /// Shows what the data means for this button (e.g. a map just won); the base shows nothing.
    /// </summary>
    public virtual void ShowEffect(object data)
    {
    }
}
