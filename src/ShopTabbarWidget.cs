using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tab bar: selecting a tab colours the tabs below it (ShopTabbarTabWidget) and sends OnTabbarChanged(index) to the
/// listeners.
/// </summary>
public class ShopTabbarWidget : MonoBehaviour
{
    public int activeIndex;
    public Color colorActive = Color.white;
    public Color colorInactive = Color.gray;
    public List<GameObject> listeners = new List<GameObject>();

    public void SetSelected(int index)
    {
        activeIndex = index;
        foreach (ShopTabbarTabWidget tab in GetComponentsInChildren<ShopTabbarTabWidget>(true))
        {
            tab.SetTabActive(tab.index == index, colorActive, colorInactive);
        }
        foreach (GameObject listener in listeners)
        {
            if (listener != null)
            {
                listener.SendMessage("OnTabbarChanged", index, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
