using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Fresh stand-in state for each test (no objects, cleared PlayerPrefs, empty analytics), the scene
// as the start builds it, and the player's clicks, taps and waits.
public static class Fresh
{
    public static GameObject Root;
    public static StringWriter Output;

    public static void Start(int seed = 1)
    {
        File.Delete("PlayerPrefs.txt");
        EngineHost.Reset();
        EngineHost.Seed(seed);
        GA_Queue.Items.Clear();
        GoogleAnalytics.Client.Hits.Clear();
        GiftizBinding.giftizButtonState = GiftizBinding.GiftizButtonState.NAKED;
        Output = new StringWriter();
        Console.SetOut(Output);
    }

    public static GameObject Load(int seed = 1)
    {
        Start(seed);
        Root = Scene.Load();
        Wait(1);
        return Root;
    }

    public static T Find<T>(string path) where T : Component
    {
        return Root.transform.Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Find<tk2dTextMesh>(path).text;
    }

    public static GameManager Game { get { return Find<GameManager>("GameManager"); } }

    public static AudioSource Audio { get { return Find<AudioSource>("Audio"); } }

    public static Transform Car { get { return Root.transform.Find("Player"); } }

    public static void Click(string path)
    {
        Find<tk2dUIItem>(path).Click();
        EngineHost.Frame();
    }

    public static void Tap(bool left)
    {
        EngineHost.Press(left ? 100 : 500, 200);
        EngineHost.Frame();
    }

    public static void Wait(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
        {
            EngineHost.Frame();
        }
    }

    // Starts a race from the main menu or the board and ends the tutorial.
    public static void Race(string button = "UI/Main/Play")
    {
        Click(button);
        Wait(1);
        Click("UI/Game/Tutorial");
    }

    // Waits, without steering, for the traffic to hit the car and the board to show.
    public static void Crash()
    {
        for (int i = 0; i < 6000 && Car.gameObject.activeSelf; i++)
        {
            EngineHost.Frame();
        }
        Assert.False(Car.gameObject.activeSelf);
        Wait(1);
    }

    public static bool Said(string text)
    {
        return Output.ToString().Contains(text);
    }

    public static bool Tracked(string eventId)
    {
        return GA_Queue.Items.Exists(i => (string)i.Parameters["event_id"] == eventId);
    }
}
