using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating label of HudTextManager: it appears at a screen point after a delay, rises and
/// fades, then goes back to the manager's pool.
/// </summary>
public class HudTextItemUI : MonoBehaviour
{
    public Text text;
    private float endValue;
    private float time;

    /// <summary>
    /// endValue is how far the label rises, in screen units, over time seconds.
    /// </summary>
    public void SetData(string text, Vector3 screenPos, float endValue, float time, float delay)
    {
        this.text.text = text;
        this.endValue = endValue;
        this.time = time;
        transform.position = screenPos;
        gameObject.SetActive(true);
        Color c = this.text.color;
        c.a = 0;
        this.text.color = c;
        Invoke("Rise", delay);
    }

    void Rise()
    {
        Color c = text.color;
        c.a = 1;
        text.color = c;
        transform.DOMove(transform.position + Vector3.up * endValue, time);
        text.DOFade(0, time).OnComplete(() => HudTextManager.Instance.Push(this));
    }
}
