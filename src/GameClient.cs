/*
 * Sends HTTP requests to the game's backend and passes each reply to a callback as the response
 * text and a status code. Init chooses the production or test base URL and sets the global
 * BestHTTP timeout. Get and Post add that base URL in front of a route, GetFromUrl takes a full
 * URL, and PostGiftCode targets a separate gift-code server. Most calls end in GetRequest or
 * PostRequest, which can show a loading overlay, add the caller's headers plus the client key, and
 * send. Their completion handler logs the outcome, hides the overlay and invokes the callback.
 * GetUseWebRequest and the WWW-based coroutines are other request paths that run as coroutines on
 * this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Status codes passed to callbacks. ServerError stands in when there is no response at all, and
/// Invalid marks a failed or timed-out UnityWebRequest.
/// </summary>
public class GameClientStatusCode
{
    public static int Success = 200;
    public static int Bad = 400;
    public static int Invalid = 403;
    public static int NotFound = 404;
    public static int ServerError = 500;
}

public class GameClient : SingletonMonoBehaviour<GameClient>
{

    [SerializeField]
    public string ServerUri;

    [SerializeField]
    public string ServerTestUri;

    [SerializeField]
    private string ClientKey;
    [SerializeField]
    public string ServerGiftCodeUri;
    [SerializeField]
    private string GiftCodeGameId;
    /// <summary>
    /// Set only in Init, so Get, Post, IEPost and IEGet depend on Init having run first.
    /// </summary>
    private string serverUrl;
    public float TimeOut = 15f;
    [SerializeField]
    private bool IsTest = true;

    public void Init()
    {
        // The production URI is used only when both the scene-level and the component-level test
        // flags are false. If either flag is true, the test URI is used.
        if (!LockScene.Instance.IsTest && !IsTest)
        {
            serverUrl = ServerUri;
        }
        else
        {
            this.serverUrl = ServerTestUri;
        }

        // This sets a BestHTTP-wide default, so it affects every request that library sends, not
        // only this client's.
        HTTPManager.RequestTimeout = TimeSpan.FromSeconds(TimeOut);
    }

    public void GetFromUrl(string url, Action<string, int> callback, bool isShowLoading)
    {
        this.GetFromUrl(url, null, null, callback, isShowLoading);
    }

    /// <summary>
    /// Builds "url?key=value&amp;" for each entry and leaves a trailing '&amp;'. For example, {a:1,
    /// b:"x"} turns "u" into "u?a=1&amp;b=x&amp;". Each value is appended as its token text.
    /// </summary>
    public void GetFromUrl(string url, JObject header, JObject param, Action<string, int> callback, bool isShowLoading)
    {
        if (param != null)
        {
            url += "?";
            foreach (KeyValuePair<string, JToken> item in param)
            {
                url += item.Key + "=" + item.Value;
                url += "&";
            }
        }

        this.GetRequest(url, header, callback, isShowLoading);
    }

    public void Get(string router, JObject header, Action<string, int> callback, bool isShowLoading = true)
    {
        // The route is appended directly to serverUrl, so the base URL and route must together
        // form a valid absolute URI, or new Uri throws.
        this.GetRequest(this.serverUrl + router, header, callback, isShowLoading);
    }

    public void Get(string router, JObject header, JObject param, Action<string, int> callback, bool isShowLoading = true)
    {
        if (param != null)
        {
            router += "?";
            foreach (KeyValuePair<string, JToken> item in param)
            {
                router += item.Key + "=" + item.Value;
                router += "&";
            }
        }

        // The query string is attached to the route before Get adds serverUrl in front of it.
        this.Get(router, header, callback, isShowLoading);
    }

    public void Post(string router, JObject header, object param, Action<string, int> callback, bool isShowLoading = true)
    {
        this.PostRequest(serverUrl + router, header, param, callback, isShowLoading);
    }
    public void PostGiftCode(string router, JObject header, JObject body, Action<string, int> callback, bool isShowLoading = true)
    {
        // A null body is replaced so that game_id can always be set.
        if (body == null)
        {
            body = new JObject();
        }
        // game_id overwrites any value the caller put under that key. The request goes to
        // ServerGiftCodeUri, not serverUrl.
        body["game_id"] = this.GiftCodeGameId;
        this.PostRequest(this.ServerGiftCodeUri + router, header, body, callback, isShowLoading);
    }
    private void GetRequest(string router, JObject header, Action<string, int> callback, bool isShowLoading = true)
    {
        if (isShowLoading)
        {
            // The overlay stays up until the completion handler hides it, using TimeOut as its
            // duration.
            SSSceneManager.Instance.ShowLoading(0f, TimeOut, true, null, 0.5f);
        }

        // The handler runs once when the request ends in any state. It logs by state, hides the
        // overlay if one was shown, then calls back with the text and status, or with an empty
        // string and 500 when there is no response.
        HTTPRequest request = new HTTPRequest(new Uri(router), HTTPMethods.Get, (HTTPRequest req, HTTPResponse res) =>
        {
            switch (req.State)
            {
                case HTTPRequestStates.Finished:
                    if (res != null)
                    {
                        Log.Info("[Success-" + System.DateTime.Now + "]" + router + "\nCode: " + res.StatusCode + "\nData: " + res.DataAsText);
                    }
                    else
                    {
                        Log.Info("[Success - " + System.DateTime.Now + "]" + router);
                    }
                    break;
                case HTTPRequestStates.Error:
                    Log.Error("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                    break;
                case HTTPRequestStates.Aborted:
                    Log.Warning("Request Aborted!");
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    Log.Error("Connection Timed Out!");
                    break;
                case HTTPRequestStates.TimedOut:
                    Log.Error("Processing the request Timed Out!");
                    break;
            }
            if (isShowLoading)
            {
                SSSceneManager.Instance.HideLoading(false);
            }
            if (callback != null)
            {
                callback(res != null ? res.DataAsText : string.Empty, (res != null ? res.StatusCode : GameClientStatusCode.ServerError));
            }
        });

        // Caller headers are added first and client_key is added after them, so every request
        // carries the client key.
        if (header != null && header.Count > 0)
        {
            foreach (KeyValuePair<string, JToken> item in header)
            {
                request.AddHeader(item.Key, item.Value.ToString());
            }
        }

        request.AddHeader("client_key", this.ClientKey);
        Log.Info("[GET-" + System.DateTime.Now + "]" + router + "\nheader: " + header);
        // Headers must all be set before Send; the callback fires later, when BestHTTP finishes
        // the request.
        request.Send();
    }


    private void PostRequest(string router, JObject header, object param, Action<string, int> callback, bool isShowLoading = true)
    {
        if (isShowLoading)
        {
            SSSceneManager.Instance.ShowLoading(0f, TimeOut, true, null, 0.5f);
        }

        // Same completion flow as GetRequest, but the error log here includes only the exception
        // message, without the stack trace.
        HTTPRequest request = new HTTPRequest(new Uri(router), HTTPMethods.Post, (HTTPRequest req, HTTPResponse res) =>
        {
            switch (req.State)
            {
                case HTTPRequestStates.Finished:
                    if (res != null)
                    {
                        Log.Info("[Success-" + System.DateTime.Now + "]" + router + "\nCode: " + res.StatusCode + "\nData: " + res.DataAsText);
                    }
                    else
                    {
                        Log.Info("[Success - " + System.DateTime.Now + "]" + router);
                    }
                    break;
                case HTTPRequestStates.Error:
                    Log.Error("Request Finished with Error! " + (req.Exception != null ? req.Exception.Message : "No Exception"));
                    break;
                case HTTPRequestStates.Aborted:
                    Log.Warning("Request Aborted!");
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    Log.Error("Connection Timed Out!");
                    break;
                case HTTPRequestStates.TimedOut:
                    Log.Error("Processing the request Timed Out!");
                    break;
            }
            if (isShowLoading)
            {
                SSSceneManager.Instance.HideLoading(false);
            }
            if (callback != null)
            {
                callback(res != null ? res.DataAsText : string.Empty, (res != null ? res.StatusCode : GameClientStatusCode.ServerError));
            }
        });
        if (header != null && header.Count > 0)
        {
            foreach (KeyValuePair<string, JToken> item in header)
            {
                request.AddHeader(item.Key, item.Value.ToString());
            }
        }

        // A string body is sent as raw UTF-8 bytes, and a JObject is sent as form fields with each
        // value stringified. Any other type sends no body.
        if(param is string)
        {
            request.RawData = System.Text.Encoding.UTF8.GetBytes((param as string));
        }
        else if (param is JObject)
        {
            foreach (KeyValuePair<string, JToken> item in (param as JObject))
            {
                request.AddField(item.Key, item.Value.ToString());
            }
        }

        request.AddHeader("client_key", this.ClientKey);
        Log.Info("[POST-" + System.DateTime.Now + "]" + router + "\nheader: " + header + "\nparam: " + param);
        request.Send();
    }


    /// <summary>
    /// The router is used as the complete URL without serverUrl. Parameters are appended as
    /// "?k=v&amp;" just as in GetFromUrl.
    /// </summary>
    public void GetUseWebRequest(string router, JObject param, JObject header, Action<string, int> callback, bool isShowLoading = true)
    {
        if (param != null)
        {
            router += "?";
            foreach (KeyValuePair<string, JToken> item in param)
            {
                router += item.Key + "=" + item.Value;
                router += "&";
            }
        }

        StartCoroutine(IEGetUseWebRequest(router, callback, isShowLoading));
    }

    /// <summary>
    /// The coroutine polls once per frame and adds up Time.deltaTime. With TimeOut 15, it stops
    /// waiting after about 15 seconds of frames and marks the request as timed out.
    /// </summary>
    private IEnumerator IEGetUseWebRequest(string router, Action<string, int> callback, bool isShowLoading = true)
    {
        if (isShowLoading)
        {
            SSSceneManager.Instance.ShowLoading(0f, TimeOut, true, null, 0.5f);
        }
        UnityWebRequest www = UnityWebRequest.Get(router);
        Log.Info("[GET_WEB_REQUEST-" + System.DateTime.Now + "]" + router);
        www.Send();
        float elapsedTime = 0.0f;
        bool isTimeout = false;
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime > TimeOut)
            {
                Log.Info("[GET_WEB_REQUEST] Timeout !!!");
                isTimeout = true;
                break;
            }
            yield return null;
        }

        if (isShowLoading)
        {
            SSSceneManager.Instance.HideLoading(false);
        }

        // A timeout or transport error calls back with null text and 403 (Invalid), not 500.
        if (isTimeout || www.isError)
        {
            Log.Info("[GET_WEB_REQUEST] Timeout or Error: " + www.error);
            if (callback != null)
                callback(null, GameClientStatusCode.Invalid);
            yield break;
        }

        Log.Info("[GET_WEB_REQUEST] RESPONSE:\n" + www.downloadHandler.text);
        // Success reports 200 with the response text.
        if (callback != null)
            callback(www.downloadHandler.text, GameClientStatusCode.Success);

    }

    /// <summary>
    /// Wraps the whole param JSON into a single form field named "data" and posts it to serverUrl
    /// plus the route. The callback receives the parsed reply, or null when the reply is not valid
    /// JSON.
    /// </summary>
    private IEnumerator IEPost(string router, JObject header, JObject param, Action<JObject> callback)
    {
        WWWForm form = new WWWForm();
        if (param == null)
        {
            param = new JObject();
        }
        Dictionary<string, string> headerData = new Dictionary<string, string>();
        if (header != null)
        {
            headerData = new Dictionary<string, string>();
            foreach (KeyValuePair<string, JToken> item in header)
            {
                headerData.Add(item.Key, item.Value.ToString());
            }
        }
        // client_key is added after the caller's headers. Dictionary.Add throws if the caller
        // already supplied that key.
        headerData.Add("client_key", this.ClientKey);
        form.AddField("data", param.ToString());
        WWW www = new WWW(serverUrl + router, form.data, headerData);

        yield return www;

        try
        {
            Log.Info(www.text);

            JObject dataJson = null;

            try
            {
                dataJson = JObject.Parse(www.text);
            }
            catch (Exception ex)
            {
                Log.Error("Exception: " + ex.Message);
            }

            if (callback != null)
            {
                callback(dataJson);
            }
        }
        catch (Exception ex)
        {
            Log.Info(ex.Message);
        }
    }

    /// <summary>
    /// Sends a GET through WWW: passing null post data makes it a GET. The callback receives the
    /// parsed JObject, or null when parsing fails.
    /// </summary>
    private IEnumerator IEGet(string router, JObject header, Action<JObject> callback)
    {
        Dictionary<string, string> headerData = new Dictionary<string, string>();
        if (header != null)
        {
            headerData = new Dictionary<string, string>();
            foreach (KeyValuePair<string, JToken> item in header)
            {
                headerData.Add(item.Key, item.Value.ToString());
            }
        }
        headerData.Add("client_key", this.ClientKey);
        WWW www = new WWW(serverUrl + router, null, headerData);

        yield return www;

        JObject dataJson = null;

        try
        {
            dataJson = JObject.Parse(www.text);
        }
        catch (Exception ex)
        {
            Log.Error("Exception: " + ex.Message);
        }
        if (callback != null)
        {
            callback(dataJson);
        }
    }
}
