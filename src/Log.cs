/*
 * Wraps Unity's console logging. Every method has Conditional("E_LOG"), so calls are removed
 * unless that symbol is defined, and at runtime they log only while IsTest is true.
 */
using UnityEngine;
using System.Diagnostics;

public class Log
{
    public static bool IsTest = true;

    [Conditional("E_LOG")]
    public static void Info(object message)
    {
        if (IsTest)
        {
            UnityEngine.Debug.Log(message);
        }
    }

    [Conditional("E_LOG")]
    public static void InfoFormat(object message, params object[] args)
    {
        if (IsTest)
        {
            // Concatenating with an empty string turns the object message into the format string.
            UnityEngine.Debug.LogFormat(string.Empty + message, args);
        }
    }

    [Conditional("E_LOG")]
    public static void Warning(object message)
    {
        if (IsTest)
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }

    [Conditional("E_LOG")]
    public static void Error(object message)
    {
        if (IsTest)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
