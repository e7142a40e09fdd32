using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts from an empty engine world with its own save folder, as a fresh install would.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected World()
    {
        Host.Reset();
        Application.persistentDataPath = dataDir;
    }

    public virtual void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
