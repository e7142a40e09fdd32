using System;
using UnityEngine;

/// <summary>
/// Scene-wide helpers that need a MonoBehaviour: the connection state and fetching the time.
/// </summary>
public class GlobalFunctionMonoBehaviour : SingletonMonoBehaviour<GlobalFunctionMonoBehaviour>
{
    /// <summary>
    /// Whether the device has a network connection, as Unity's reachability reports it.
    /// </summary>
    public bool IsConnect
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public void SetCurrentTime(TimeManager timeManager, Action<bool> callback)
    {
        timeManager.UpdateCurrentTime(callback);
    }

    /// <summary>
    /// A unit killed by a golem's rock is blown apart. That is only a picture; nothing is drawn here.
    /// </summary>
    public void ExplodingDead(MonoBehaviour unit)
    {
    }
}
