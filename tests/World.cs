using System;
using System.IO;
using Data;
using UnityEngine;

/// <summary>
/// Each test starts as a new process of the game on a fresh install: an empty engine world, no tables and no player
/// object yet, and its own save folder.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected World()
    {
        NewProcess();
        Application.persistentDataPath = dataDir;
    }

    // What a new process starts without; the save folder stays, as on disk.
    public static void NewProcess()
    {
        Host.Reset();
        Singleton<BaseData>.Reset();
        BaseUser.Instance.InsertData(new BaseUser());
    }

    public static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            BaseScene.Step();
        }
    }

    // A part of a scene file or a prefab: a component with its own references filled; without a parent it stays
    // inactive, as a prefab.
    public static T Part<T>(Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        var c = go.AddComponent<T>();
        SceneFiller.Fill(c);
        go.SetActive(parent != null);
        return c;
    }

    public virtual void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
