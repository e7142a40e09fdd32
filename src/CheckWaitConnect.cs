/*
 * Shows this object as a wait overlay while the global connection flag is false, and polls that
 * flag every 0.2 seconds until it turns true. Then it hides itself, refreshes daily data if the
 * time manager has initialised, and reports that initialised-time flag to the stored callback
 * once. If the object is not active after the first SetActive, for example when already connected,
 * the callback gets true at once.
 */
using UnityEngine;
using System.Collections;

public class CheckWaitConnect : MonoBehaviour {

    bool checkConnect;
    public System.Action<bool> callback;
    public void CheckConnect(System.Action<bool> callback)
    {
        this.callback = callback;
        gameObject.SetActive(!SingletonMonoBehaviour<GlobalFunctionMonoBehaviour>.Instance.IsConnect);

        // activeInHierarchy is also false when a parent is inactive, and in that case the callback
        // still reports true.
        if (gameObject.activeInHierarchy)
        {
            checkConnect = false;
            StartCoroutine(IEUpdateConnectInternet());
        }
        else
        {
            if (callback != null)
            {
                callback(true);
            }
            this.callback = null;
        }
    }

    void OnDisable()
    {
        StopCoroutine(IEUpdateConnectInternet());
    }

    private IEnumerator IEUpdateConnectInternet()
    {
        while(!checkConnect)
        {
            if (SingletonMonoBehaviour<GlobalFunctionMonoBehaviour>.Instance.IsConnect)
            {
                checkConnect = true;
            }
            yield return new WaitForSeconds(0.2f);
        }
        gameObject.SetActive(false);
        if (TimeManager.Instance.HadInitTime)
        {
            Data.BaseUser.Instance.Daily.RefreshData();
        }
        if (callback != null)
        {
            // The result reflects whether time was initialised, not only whether the connection
            // returned.
            callback(TimeManager.Instance.HadInitTime);
            callback = null;
        }
    }

}
