using System;
using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// Scene-wide helpers that need a MonoBehaviour: the connection state and fetching the time.
/// </summary>
public class GlobalFunctionMonoBehaviour : SingletonMonoBehaviour<GlobalFunctionMonoBehaviour>
{
    /// <summary>
    /// Whether the device has a network connection (one that is not loopback), as Unity's reachability
    /// reports it.
    /// </summary>
    public bool IsConnect
    {
        get { return NetworkInterface.GetIsNetworkAvailable(); }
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
