/*
 * Pools floating text items on a canvas and shows item names as rising text. Get hands out a
 * pooled item or makes a new one. Each ShowGiftText overload turns its input into one or more
 * strings and passes each to a taken item's SetData with a target height, a duration and a start
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HudTextManager : SingletonMonoBehaviour<HudTextManager>
{
    public Canvas canvas;
    public HudTextItemUI hudTextPrefab;

    /// <summary>
    /// Pool of inactive items; Get always takes from the front, and Push adds to the back.
    /// </summary>
    private List<HudTextItemUI> list = new List<HudTextItemUI>();
    /// <summary>
    /// TimeShowDelay staggers the lines of a list, and HeightText spaces their target heights.
    /// </summary>
    public float TimeShowDelay = .1f;
    public float HeightText = 10;
    /// <summary>
    /// Pre-fills the pool with one item.
    /// </summary>
    public void Init() 
    {
        for (int i = 0; i < 1; i++)
        {
            Push(Instantiate());
        }
    }

    public void Push(HudTextItemUI item) 
    {
        item.gameObject.SetActive(false);
        list.Add(item);
    }
    public HudTextItemUI Get() 
    {
        if (list.Count == 0) 
        {
            // An empty pool grows by one, so Get always returns an item.
            Push(Instantiate());
        }
        var obj = list[0];
        list.RemoveAt(0);
        return obj;
    }

    private HudTextItemUI Instantiate() 
    {
        // Creates an item under the canvas at unit scale and world origin. It is left active until
        // Push deactivates it.
        var result = Instantiate(hudTextPrefab);
        result.transform.SetParent(canvas.transform);
        result.transform.localScale = Vector3.one;
        result.transform.position = Vector3.zero;
        return result;
    }

    public void ShowGiftText(List<string> arr,Vector3 position,float endValue = 150,float time = 1)
    {
        if (arr == null)
        {
            return;
        }
        int lenght = arr.Count;
        // A zero position means the screen point of the world origin, as seen by the main camera.
        if (position == Vector3.zero)
        {
            position = Camera.main.WorldToScreenPoint(Vector3.zero);
        }
        for (int i = 0; i < arr.Count; i++)
        {
            var item = this.Get();
            // Earlier lines rise higher and start sooner. Three lines with endValue 150 and
            // HeightText 10 get targets 180, 170 and 160, with delays 0, .1 and .2.
            item.SetData(arr[i], position, endValue+(lenght-i)* HeightText, time, TimeShowDelay*i);
        }
    }

    public void ShowGiftText(string arr, Vector3 position, float endValue = 150, float time = 1)
    {
        if (string.IsNullOrEmpty(arr))
        {
            return;
        }
        var item = this.Get();
        if (position == Vector3.zero)
        {
            position = Camera.main.WorldToScreenPoint(Vector3.zero);
        }
        item.SetData(arr, position, endValue, time, 0);

    }
    public void ShowGiftText(LocalData.BaseItemData data)
    {
        if (data == null)
        {
            return;
        }
        var text = GlobalFunction.GetItemName(data);
        if (!string.IsNullOrEmpty(text))
        {
            ShowGiftText(text,Vector3.zero,150,1);
        }
    }

    public void ShowGiftText(Data.BaseItem data)
    {
        if (data == null)
        {
            return;
        }
        var text = GlobalFunction.GetItemName(data);
        if (!string.IsNullOrEmpty(text))
        {
            ShowGiftText(text, Vector3.zero, 150, 1);
        }
    }

    /// <summary>
    /// Only Data.BaseItem entries with a non-empty name are shown. If none qualify, the list
    /// overload receives an empty list and shows nothing.
    /// </summary>
    public void ShowGiftText(IList data) 
    {
        if (data == null || data.Count == 0)
        {
            return;
        }
        List<string> arr = new List<string>();
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i] is Data.BaseItem)
            {
                var text = GlobalFunction.GetItemName((data[i] as Data.BaseItem));
                if (!string.IsNullOrEmpty(text))
                {
                    arr.Add(text);
                }
            }
        }
        ShowGiftText(arr, Vector3.zero, 150, 1);
    }
}
