using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs work on a background thread and hands results back to the main thread, in Loom's next
/// Update. Its object is kept across scene loads.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom current;
    private readonly List<Action> queued = new List<Action>();

    public static Loom instance()
    {
        // A plain reference test: Unity's own == may only run on the main thread, and the
        // background job asks for the Loom too.
        if ((object)current == null)
        {
            current = new GameObject("Loom").AddComponent<Loom>();
            DontDestroyOnLoad(current.gameObject);
        }
        return current;
    }

    // Dropped here on the main thread, so the next instance() makes a new Loom.
    void OnDestroy()
    {
        current = null;
    }

    public void RunAsyncBg(Action action)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        });
    }

    public void QueueOnMainThread(Action action)
    {
        lock (queued)
        {
            queued.Add(action);
        }
    }

    void Update()
    {
        Action[] actions;
        lock (queued)
        {
            actions = queued.ToArray();
            queued.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }
    }
}
