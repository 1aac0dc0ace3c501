using System;
using System.IO;
using System.Linq;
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

    /// <summary>Runs the action and fails on an exception that the engine or the host logged meanwhile.</summary>
    protected static void NoException(Action action)
    {
        var logged = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(logged);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(error);
        }
        Xunit.Assert.Equal("", logged.ToString());
    }

    protected static UnityEngine.UI.Text Label(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go.AddComponent<UnityEngine.UI.Text>();
    }
}

/// <summary>
/// Each test starts the host on the menu scene and plays it as a player would.
/// </summary>
public abstract class SceneTest : EngineTest
{
    static readonly string[] prompts = { "SwipeLeft", "SwipeRight", "SwipeUp" };

    protected SceneTest()
    {
        Host.Start(prefsPath);
    }

    protected static GameController Game => GameController.instance;
    protected static PlayerData Data => PlayerData.instance;

    protected static bool Shown(string name) => Host.Find(name) != null;

    protected static string TextOf(string name) => Host.Find(name).GetComponent<UnityEngine.UI.Text>().text;

    protected static void Click(string name) => Xunit.Assert.StartsWith("clicked", Host.Click(name));

    protected static void Hold(bool down) => Host.Press("FishingButton", down);

    /// <summary>Opens a mission (or free fishing) through the loading scene and closes the tutorial.</summary>
    protected static void Play(string button = "Mission1")
    {
        Click(button);
        Host.Wait(0.06f);
        while (Shown("TutorialNext"))
            Click("TutorialNext");
    }

    /// <summary>Casts with the slider stopped at its middle, which is always on the target.</summary>
    protected static void Cast()
    {
        Click("FishingButton");
        Host.Wait(0.5f);
        Click("FishingButton");
    }

    protected static void WaitForBite()
    {
        for (int i = 0; i < 500 && !Game.isFishPeck; i++)
            Engine.Step(Host.FrameStep);
    }

    /// <summary>The swipe that answers a prompt.</summary>
    protected static void Swipe(string prompt)
    {
        if (prompt == "SwipeLeft")
            Host.Drag(400, 300, 100, 300);
        else if (prompt == "SwipeRight")
            Host.Drag(100, 300, 400, 300);
        else
            Host.Drag(300, 100, 300, 400);
    }

    /// <summary>
    /// Keeps the tension in its band and answers each swipe prompt with the swipe that answer
    /// gives for it (null lets the prompt run out) until the fish is landed or lost, or until
    /// the given condition holds. Returns the prompts in the order they were answered.
    /// </summary>
    protected static System.Collections.Generic.List<string> Reel(Func<string, string> answer = null, Func<bool> until = null)
    {
        var answered = new System.Collections.Generic.List<string>();
        for (int frame = 0; frame < 3000 && Game.isFishPeck && !(until?.Invoke() ?? false); frame++)
        {
            string prompt = prompts.FirstOrDefault(Shown);
            if (prompt != null && Game.swipeShowNow)
            {
                string swipe = answer == null ? prompt : answer(prompt);
                if (swipe != null)
                {
                    answered.Add(prompt);
                    Swipe(swipe);
                    continue;
                }
            }
            Hold(Game.tension < 0.5f);
            Engine.Step(Host.FrameStep);
        }
        Hold(false);
        return answered;
    }
}
