/*
 * Styles one shop tab. The object is always activated, the background uses the passed colours, the
 * label uses this tab's own colours, and the content container shows only when the tab is active.
 */
using UnityEngine;

public class ShopTabbarTabWidget : MonoBehaviour
{
    public int index;
    public GameObject contentContainer;
    public Color colorActiveText;
    public Color colorInactiveText;

    public void SetTabActive(bool value, Color colorActive, Color colorInactive)
    {
        gameObject.SetActive(true);
        // An Image on this object is required, while the label is optional.
        UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
        UnityEngine.UI.Text txt = image.GetComponentInChildren<UnityEngine.UI.Text>();

        image.color = value ? colorActive : colorInactive;
        if (txt != null)
        {
            txt.color = value ? colorActiveText : colorInactiveText;
        }

        if (contentContainer != null)
        {
            contentContainer.SetActive(value);
        }
    }
}
