using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts an empty world with the menu app's scenes and its own save folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string root = Path.Combine(Path.GetTempPath(), "rhythm-tests", Guid.NewGuid().ToString("N"));
    protected readonly string dataPath;

    protected EngineTest()
    {
        dataPath = Path.Combine(root, "nortetec.music.rhythm.teacher");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        EngineHost.Reset();
        MenuScenes.Register();
    }

    protected static void Load(string scene)
    {
        Application.LoadLevel(scene);
        EngineHost.Frames(5);
    }

    /// <summary>One step of the player, as the example plays it.</summary>
    protected static void Step(string step)
    {
        Program.Play(step);
        EngineHost.Frames(5);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), c => c.name == name);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }
}
