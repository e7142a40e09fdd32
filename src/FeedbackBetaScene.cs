using SocialTD2;
using UnityEngine;

public class FeedbackBetaScene : SSController
{
    bool isLeaveApp;
    Gameplay.RewardGamePlayData data;
    Gameplay.PopupCallbackType typePopupCallback;

    public FeedbackBetaScene() { }

    public override void OnSet(object data)
    {
        base.OnSet(data);
        this.data = data as Gameplay.RewardGamePlayData;
        this.typePopupCallback = Gameplay.PopupCallbackType.None;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (data != null)
        {
            if (this.data.callback != null)
            {
                this.data.callback(Gameplay.PopupCallbackType.Continue);
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            isLeaveApp = true;
        }
        else
        {
        }
    }

    public void OnClickQuit()
    {
        if (data != null)
        {
            this.typePopupCallback = Gameplay.PopupCallbackType.Continue;
        }
        else
        {
            this.typePopupCallback = Gameplay.PopupCallbackType.None;
        }

        SSSceneManager.Instance.Close(false);
    }

    public void OnClickForm()
    {
        if (CheckGoogleDriver())
        {
        }
        else
        {
#if UNITY_ANDROID         
            Application.OpenURL(SingletonMonoBehaviour<SocialManager>.Instance.URL_GOOGLE_DRIVER);
#elif UNITY_IOS
		Application.OpenURL (SingletonMonoBehaviour<SocialManager>.Instance.URL_GOOGLE_DRIVER);
#endif
        }
    }

    public void OnClickGooglePlay()
    {
        Application.OpenURL(SingletonMonoBehaviour<SocialManager>.Instance.URL_GOOGLE_APP);
    }

    public void OnClickFbFanpage()
    {
        isLeaveApp = false;
#if UNITY_ANDROID
        Application.OpenURL("fb://page/" + SingletonMonoBehaviour<SocialManager>.Instance.FBFANPAGE_ID);
        Invoke("OpenFanpageOnBrowzer", 0.5f);
#elif UNITY_IOS
		Application.OpenURL("fb://page/" + SingletonMonoBehaviour<SocialManager>.Instance.FBFANPAGE_ID);
		Invoke("OpenFanpageOnBrowzer", 0.5f);
#endif
    }

    private void OpenFanpageOnBrowzer()
    {
        if (!isLeaveApp)
        {
            Application.OpenURL("http://facebook.com/" + SingletonMonoBehaviour<SocialManager>.Instance.FBFANPAGE_ID);
        }
    }

    public void OnClickFbGroup()
    {
        isLeaveApp = false;
#if UNITY_ANDROID
        Application.OpenURL("fb://group/" + SingletonMonoBehaviour<SocialManager>.Instance.FBGROUP_ID);
        Invoke("OpenGroupOnBrowzer", 0.5f);
#elif UNITY_IOS
		Application.OpenURL("fb://group/" + SingletonMonoBehaviour<SocialManager>.Instance.FBGROUP_ID);
		Invoke("OpenGroupOnBrowzer", 0.5f);
#endif
    }

    bool CheckGoogleDriver()
    {
        return false;
    }

    private void OpenGroupOnBrowzer()
    {
        if (!isLeaveApp)
        {
            Application.OpenURL("http://facebook.com/" + SingletonMonoBehaviour<SocialManager>.Instance.FBGROUP_ID);
        }
    }
}
