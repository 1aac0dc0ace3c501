using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own PlayerPrefs file and a fixed random seed.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string prefsPath = Path.GetTempFileName();

    protected EngineTest()
    {
        Engine.Reset();
        File.Delete(prefsPath);
        PlayerPrefs.path = prefsPath;
        Debug.isDebugBuild = false;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsPath);
    }

    /// <summary>An inactive object, so that its scripts wake only when the test activates it.</summary>
    protected static GameObject Inactive(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(parent);
        return go;
    }

    protected static UnityEngine.UI.Text Label(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go.AddComponent<UnityEngine.UI.Text>();
    }
}
