using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Constant;
using Data;
using I2.Loc;
using UI;
using Shop;
using Vector3 = UnityEngine.Vector3;
using static RPGCaro.Constant.Enums;

public class GlobalFunction
{
	#region TOTAL PLAYING TIME

	private static DateTime mLoadedTime;
	private static TimeSpan mPlayingTime;


	public static TimeSpan TotalPlayingTime {
		get {
			var sessionTime = DateTime.Now.Subtract (mLoadedTime);
			return mPlayingTime.Add (sessionTime);
		}
	}

	internal static RewardItemData ParseItem(string stringValue)
	{
		if (string.IsNullOrEmpty(stringValue))
			return null;
		var values = stringValue.Split('@');
		return new RewardItemData()
		{
			Id = int.Parse(values[0]),
            Quantity = int.Parse(values[1]),
			Type = int.Parse(values[2])
		};
	}

	#endregion

    public static void Jump(Vector3 startPos, Vector3 endPos, float t, Rigidbody2D rigi)
    {
        if (t == 0)
            return;

        var ret = endPos - startPos;
        float velocity = 0;
        float angle = 0;
        if (ret.x == 0)
            ret.x = 0.01f;

        var tanPara = (ret.y - 0.5f * Physics2D.gravity.y * rigi.gravityScale * t * t) / ret.x;

        angle = Mathf.Atan(tanPara);
        velocity = ret.x / Mathf.Cos(angle) / t;
        angle *= Mathf.Rad2Deg;

        var direction = Quaternion.Euler(0, 0, angle) * Vector2.right; // get direction
        rigi.gameObject.SetActive(true);
        rigi.AddForce(direction * velocity, ForceMode2D.Impulse);
    }

    internal static void SetTimeScale(float v)
    {
        Time.timeScale = v;
    }

    public static void Fall(Vector3 endPos, float time, Rigidbody2D rigi)
    {
        if (time == 0)
            return;

        var y = -0.5f * Physics2D.gravity.y * rigi.gravityScale * time * time + endPos.y;
        var position = endPos;
        position.y = y;
        rigi.transform.position = position;
        rigi.gameObject.SetActive(true);
    }

    public static void ShowNotifyError()
    {
        ShowNotifyPopup(GetText("social/error"));
    }

    public static void ShowNotifyError(int code)
    {
        ShowNotifyPopup(GetText("social/error") + " (" + code.ToString() + ") ");
    }

    public static void ShowNotifyPopup(string value)
    {
        SSSceneManager.Instance.PopUp("NotifyPopupScene", value);
    }

    public static void ShowNotifyRequirePopup(string value)
    {
        SSSceneManager.Instance.PopUp(SceneName.NotifyRequirePopupScene, value);
    }

    public static void ShowRequirePopup(string question, Action<bool> callback = null, string title = null)
    {
        RequirePopupData data = new RequirePopupData()
        {
            details = question,
            callback = callback,
            title = title
        };
        SSSceneManager.Instance.PopUp("RequirePopupScene", data);
    }

    public static void ShowRequireBuyItemPopup(string question, List<RewardItem> items, Action<bool> callback)
    {
        RequireBuyItemData data = new RequireBuyItemData()
        {
            require = question,
            callback = callback,
            items = items
        };
        SSSceneManager.Instance.PopUp(SceneName.RequireBuyItemPopup, data);
    }

    public static void ShowRequireBuyItemPopup(string question, RewardItem items, Action<bool> callback)
    {
        RequireBuyItemData data = new RequireBuyItemData()
        {
            require = question,
            callback = callback,
            items = new List<RewardItem>() { items }
        };
        SSSceneManager.Instance.PopUp(SceneName.RequireBuyItemPopup, data);
    }

    public static void ShowRequireBuyItemPopup(string question, RewardItemData items, Action<bool> callback)
    {
        // Chuyển RewardItemData sang RewardItem
        var reward = new RewardItem()
        {
            Id = items.Id,
            Quantity = items.Quantity,
            Type = items.Type
        };

        RequireBuyItemData data = new RequireBuyItemData()
        {
            require = question,
            callback = callback,
            items = new List<RewardItem>() { reward }
        };

        SSSceneManager.Instance.PopUp(SceneName.RequireBuyItemPopup, data);
    }

    public static bool IsSceneActive(string nameScene)
    {
        return SSSceneManager.Instance.IsSceneInAnyStack(nameScene);
    }

    public static int ConverVersionToInt(string version)
    {
        return 1;
    }


    public static void ShowGiftPopup(object data, Action active = null, Action deactive = null)
    {
        SSSceneManager.Instance.PopUp(SceneName.RewardGiftPopupScene, data, result =>
        {
            if (active != null)
                active();
        }, result =>
        {
            if (deactive != null)
                deactive();
        });
    }
    public static void GoToShop(int index = -1, Action Deactive = null)
    {
        if (SSSceneManager.Instance.IsSceneInAnyStack("ShopScene"))
        {
            var shop = GameObject.Find("ShopScene").GetComponent<ShopScene>();
            shop.SelectTab(index < 0 ? 0 : index);
        }
        else
        {
            SSSceneManager.Instance.Close(false);
            SSSceneManager.Instance.AddScreen("ShopScene", index, result =>
            {
                TimeManager.Instance.SetTimeCountCurrent();
            }, result1 =>
            {
                AnalyticsData _analytics = BaseUser.Instance.AnalyticData;
                _analytics.SetSession(1, TimeManager.Instance.GetTimeCoutSeconds(), AnalyticsData.SessionType.ShopScene);
                if (Deactive != null)
                {
                    Deactive();
                }
            });
        }
    }
    public static void PostNotificationUpdateData(Hashtable data = null)
    {
        NotificationCenter.DefaultCenter.PostNotification(null, "UpdateData", data);
    }

    public static void DestroyAllChildren(GameObject GameObject)
    {
        foreach (Transform child in GameObject.transform)
            GameObject.Destroy(child.gameObject);
    }
    public static GameObject AddChildren(GameObject prefab, GameObject parent)
    {
        var Obj = GameObject.Instantiate(prefab);
        Obj.transform.SetParent(parent.transform);
        Obj.transform.localScale = Vector3.one;
        Obj.transform.localRotation = Quaternion.identity;
        Obj.transform.localPosition = Vector3.zero;
        return Obj;
    }
    public static T AddChildren<T>(T prefab, GameObject parent) where T : MonoBehaviour
    {
        var Obj = GameObject.Instantiate(prefab.gameObject);
        Obj.transform.SetParent(parent.transform);
        Obj.transform.localScale = Vector3.one;
        Obj.transform.localRotation = Quaternion.identity;
        Obj.transform.localPosition = Vector3.zero;
        return Obj.GetComponent<T>();
    }

    /// <summary>
    /// Formats the string with safety.
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="text">source string</param>
    /// <param name="input">inout params</param>
    public static string Format(string text, params System.Object[] input)
    {
        try
        {
            return string.Format(text, input);
        }
        catch
        {
            Log.Error("[String] Format string error:" + text);
            return text;
        }
    }

    static Dictionary<string, string> mapLocalize = new Dictionary<string, string>();

    public static string GetText(string key)
    {
        if (mapLocalize.ContainsKey(key))
            return mapLocalize[key];

        string result = ScriptLocalization.Get(key);
        mapLocalize[key] = result;
        return result;
    }

    public static string GetTextFormat(string key, params System.Object[] input)
    {
        try
        {
            string cacheKey = key;
            for (int i = 0; i < input.Length; i++)
            {
                cacheKey += input[i].ToString();
            }
            if (mapLocalize.ContainsKey(cacheKey))
                return mapLocalize[cacheKey];

            string result = string.Format(ScriptLocalization.Get(key), input);
            mapLocalize[cacheKey] = result;
            return result;
        }
        catch
        {
            Log.Error("[Localize] Format param error:" + key);
            return string.Empty;
        }
    }

    public static void ClearCacheLocalize()
    {
        mapLocalize.Clear();
    }

    public static void SetStateButton(Button btn, bool interactable, Color colorActive)
    {
        btn.interactable = interactable;
        var text = btn.GetComponentInChildren<Text>();
        if (text)
            text.color = interactable ? colorActive : btn.colors.disabledColor;
    }

    public static void SetStateButton(Button btn, bool interactable)
    {
        btn.interactable = interactable;
        var listText = btn.GetComponentsInChildren<Text>();
        var listImg = btn.GetComponentsInChildren<Image>();
        if(listText != null)
        {
            for (var i = 0; i < listText.Length; i++)
            {
                var text = listText[i];
                text.color = interactable ? Color.white : btn.colors.disabledColor;
                var shadows = text.GetComponents<Shadow>();
                foreach (var shadow in shadows)
                {
                    shadow.enabled = interactable;
                }
            }
        }
            
        if(listImg != null)
        {
            for (var i = 0; i < listImg.Length; i++)
            {
                var img = listImg[i];
                img.color = interactable ? Color.white : btn.colors.disabledColor;
            }
        }
    }

    public static void Vibrate()
    {
#if UNITY_ANDROID || UNITY_IOS
         Handheld.Vibrate();
#endif
    }

    public static float GetExpHeroUpLevel(int level)
    {
        if (level <= 0)
            return 0;
        var tmp = Mathf.Pow(level + 1, 4);
        return 2 * tmp;
    }

    public List<string> GetNameGiftsUI(List<ShopItemUI> listUI)
    {
        List<string> result = new List<string>();
        foreach (var g in listUI)
        {
            if (g is GemItemUI)
            {
                GemItemUI uiU = (g as GemItemUI);
                result.Add(uiU.lbName.name + " x" + uiU.lbQuantity.text);
            }
            else if (g is PowerItemUI)
            {
                PowerItemUI uiU = (g as PowerItemUI);
                result.Add(uiU.lbName.name + " x" + uiU.lbQuantity.text);
            }
        }
        return result;
    }

    public static List<List<T>> SplitList<T>(IEnumerable<T> values, int groupSize, int? maxCount = null)
    {
        List<List<T>> result = new List<List<T>>();
        if (groupSize == 0 || values == null || values.Count() == 0)
            return result;
        if (values.Count() <= groupSize)
        {
            result.Add(values.ToList());
            return result;
        }
        var list = values.ToList();
        var index = 0;
        var counT = list.Count;
        while (index < counT && (!maxCount.HasValue || (maxCount.HasValue && index < maxCount)))
        {
            var count = index + groupSize > counT ? counT - index : groupSize;
            result.Add(list.GetRange(index, count));
            index += count;
        }
        return result;
    }

    public static T RandomEnumValue<T>()
    {
        List<object> candidates = new List<object>();
        foreach (var obj in System.Enum.GetValues(typeof(T)))
        {
            if (obj.ToString().Equals("None", StringComparison.OrdinalIgnoreCase))
                continue;
            candidates.Add(obj);
        }

        var random = UnityEngine.Random.Range(0, candidates.Count);
        Array values = System.Enum.GetValues(typeof(T));
        T randomBoss = (T)(candidates.Count > 0 ? candidates[random] : values.GetValue(random));
        return randomBoss;
    }

    public static Sprite GetIcon(ItemType type, int index = 0)
    {
        Sprite sprite = null;
        ImageType imageType = ImageType.None;
        if (type == ItemType.Gem)
        {
            sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.GemIcon(index <= 0 ? true : false), true);
            return sprite;
        }
        else if (type == ItemType.Power)
        {
            imageType = ImageType.PowerItem;
        }
        else if (type == ItemType.TournamentEnergy)
        {
            imageType = ImageType.TournamentEnergy;
        }
        else if (type == ItemType.TournamentElo)
        {
            imageType = ImageType.TournamentElo;
        }
        else if (type == ItemType.RewardVideo)
        {
            imageType = ImageType.RewardVideo;
        }
        else if (type == ItemType.Crystal)
        {
            sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.CrystalIcon(index <= 0 ? true : false), true);
            return sprite;
        }
        else if (type == ItemType.RuneKeyOpen)
        {
            sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.CrystalKeyOpen(index <= 0 ? true : false), true);
            return sprite;
        }
        sprite = BaseData.Instance.GetImage(imageType, index);
        return sprite;
    }

    public static string GetItemName(BaseItem data)
    {
        string itemName = string.Empty;
        if (data.ItemType == ItemType.Gem)
        {
            itemName = GlobalFunction.GetText("quest/gem_name");
        }
        else if (data.ItemType == ItemType.Power)
        {
            itemName = GlobalFunction.GetText("shop/item_name" + data.Id);
        }
        else if (data.ItemType == ItemType.Rune)
        {
            itemName = GlobalFunction.GetText("worldmap/runename_" + data.Id);
        }
        else if (data.ItemType == ItemType.Crystal)
        {
            itemName = GlobalFunction.GetText("crystal");
        }
        itemName = itemName + " x" + data.Quantity;
        return itemName;
    }

    public static string GetItemName(LocalData.BaseItemData data)
    {
        if (data == null)
        {
            return string.Empty;
        }
        return GetItemName(new BaseItem()
        {
            Id = data.Id,
            Quantity = data.Quantity,
            Type = data.Type
        });
    }
}
