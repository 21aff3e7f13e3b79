// Stands in for the device: loads the scene, runs frames and turns typed commands into clicks, taps,
// waits and the app going to the background, then prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Half the width and height of the visible area in world units: OnScreen accepts x from -10 to
    /// 10 and y from -16 to 16, edges included.
    /// </summary>
    private const float ScreenHalfWidth = 10;
    private const float ScreenHalfHeight = 16;

    public static void Main()
    {
        var root = Scene.Load();
        Run(root, "wait 1");
        string line;
        // Input ends at end of stream or at a line that trims to quit. Blank lines are skipped
        // with no echo.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Run(root, line);
            }
        }
        EngineHost.SendQuit();
    }

    public static void Run(GameObject root, string line)
    {
        Console.WriteLine("> " + line);
        // Gives at most two parts, the command word and the rest of the line. The line needs a
        // non-space character, as Main ensures, or words is empty and words[0] throws.
        var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        float seconds;
        var item = words[0] == "click" ? Item(root, arg) : null;
        // This is the position of the upper-cased argument among the MNDialogResult names. It is
        // -1 when no name matches, which makes a rate line unreadable.
        int answer = Array.IndexOf(Enum.GetNames(typeof(MNDialogResult)), arg.ToUpperInvariant());
        if (item != null)
        {
            item.Click();
            EngineHost.Frame();
        }
        else if (words[0] == "click")
        {
            Console.WriteLine("no button at " + arg);
            return;
        }
        else if (words[0] == "tap" && (arg == "left" || arg == "right"))
        {
            // A left tap lands a quarter of the way across and a right tap three quarters, both at
            // a quarter of the height. For example, a width of 800 puts a left tap at x 200.
            EngineHost.Press(Screen.width * (arg == "left" ? 0.25f : 0.75f), Screen.height * 0.25f);
            EngineHost.Frame();
        }
        else if (words[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
        {
            // The frame count is the seconds divided by the frame time, rounded. If that time were
            // 0.02, wait 1 would run 50 frames, and a wait under half a frame runs none.
            for (int i = Mathf.RoundToInt(seconds / EngineHost.FrameTime); i > 0; i--)
            {
                EngineHost.Frame();
            }
        }
        else if ((words[0] == "pause" || words[0] == "resume") && arg == "")
        {
            EngineHost.SendPause(words[0] == "pause");
        }
        else if (words[0] == "rate" && MobileNativeRateUs.Open != null && answer >= 0)
        {
            MobileNativeRateUs.Open.Answer((MNDialogResult)answer);
        }
        else
        {
            // A rate with no open dialog gets its own message. Every other unmatched line is
            // reported as unreadable, and both cases return before Show.
            Console.WriteLine(words[0] == "rate" && MobileNativeRateUs.Open == null ? "no rate dialog is open" : "can't read: " + line);
            return;
        }
        Show(root);
    }

    private static tk2dUIItem Item(GameObject root, string path)
    {
        // Takes a slash-separated path below the root, such as UI/Main/Play, the same form Path
        // prints. An empty argument gives no button.
        var node = path == "" ? null : root.transform.Find(path);
        return node == null ? null : node.GetComponent<tk2dUIItem>();
    }

    // Menus on screen, the texts and buttons shown there, the Giftiz button, the cup, the cars, the lane
    // and the cars and coins on the road, nearest first.
    private static void Show(GameObject root)
    {
        var ui = root.transform.Find("UI");
        var menus = new List<string>();
        // A menu counts only while it is active and inside the bounds. As Scene builds them, Main
        // and Titles sit at y -50, so they are listed only once moved up.
        foreach (var menu in new[] { "Main", "Game/Pause", "GameOver", "Titles" })
        {
            if (OnScreen(ui.Find(menu)))
            {
                menus.Add(menu);
            }
        }
        var player = root.transform.Find("Player");
        if (player.gameObject.activeInHierarchy)
        {
            menus.Add("race");
        }
        if (ui.Find("BlackSplash").GetComponent<tk2dSprite>().color.a > 0.5f)
        {
            menus.Add("(black)");
        }
        if (!root.transform.Find("Audio").GetComponent<AudioSource>().isPlaying)
        {
            menus.Add("(music off)");
        }
        Console.WriteLine("screen: " + string.Join(", ", menus));

        var buttons = new List<string>();
        // Passing false skips inactive objects. tk2d texts must also have alpha above 0.01 and be
        // on screen, while the TextMesh texts below are printed with no alpha or position check.
        foreach (var text in ui.GetComponentsInChildren<tk2dTextMesh>(false))
        {
            if (text.color.a > 0.01f && OnScreen(text.transform))
            {
                Console.WriteLine("  " + Path(text.transform) + ": " + text.text);
            }
        }
        foreach (var text in ui.GetComponentsInChildren<TextMesh>(false))
        {
            Console.WriteLine("  " + Path(text.transform) + ": " + text.text);
        }
        // A button also needs an enabled tk2dUIItem, so a disabled item is left out even when it
        // is on screen.
        foreach (var item in ui.GetComponentsInChildren<tk2dUIItem>(false))
        {
            if (item.enabled && OnScreen(item.transform))
            {
                buttons.Add(Path(item.transform));
            }
        }
        Console.WriteLine("  buttons: " + string.Join(" ", buttons));

        if (OnScreen(ui.Find("Main")))
        {
            var giftiz = ui.Find("Main/Giftiz/Sprite").gameObject;
            // activeSelf checks only the Sprite object, so its name is printed even if the Giftiz
            // parent is inactive.
            Console.WriteLine("  giftiz: " + (giftiz.activeSelf ? giftiz.GetComponent<tk2dSprite>().CurrentSprite.name : "hidden"));
        }
        var cup = ui.Find("GameOver/ScoreBoard/Cup");
        if (OnScreen(cup))
        {
            Console.WriteLine("  cup: " + cup.GetComponent<tk2dSprite>().CurrentSprite.name);
        }
        var car = ui.Find("GameOver/VehicleSelection/Car");
        Console.WriteLine("  car: " + player.GetComponent<tk2dSprite>().CurrentSprite.name
            + (OnScreen(car) ? ", previewed: " + car.GetComponent<tk2dSprite>().CurrentSprite.name : ""));
        if (player.gameObject.activeInHierarchy)
        {
            float lane = Lane(player.position.x);
            // With lanes 4 apart, as the comment on Lane gives, x 1.8 becomes 1.95, within 0.1 of
            // 2, so lane 2. x 0.3 becomes 1.575, 0.425 from 2, so between lanes.
            Console.WriteLine("  lane: " + (Math.Abs(lane - Mathf.RoundToInt(lane)) < 0.1f ? Mathf.RoundToInt(lane).ToString() : "between lanes")
                + " (x " + player.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ")");

            var things = new List<Component>(root.transform.Find("Traffic").GetComponentsInChildren<Obstacle>(false));
            things.AddRange(root.transform.Find("Coins").GetComponentsInChildren<Coin>(false));
            // Off-screen cars and coins are dropped, and the rest are ordered by distance from y
            // 0, nearest first.
            things.RemoveAll(thing => !OnScreen(thing.transform));
            things.Sort((a, b) => Math.Abs(a.transform.position.y).CompareTo(Math.Abs(b.transform.position.y)));
            var road = new List<string>();
            foreach (var thing in things)
            {
                var obstacle = thing as Obstacle;
                var p = thing.transform.position;
                road.Add((obstacle == null ? "coin " : "car ") + Mathf.RoundToInt(Lane(p.x)) + " y " + Mathf.RoundToInt(p.y)
                    + (obstacle == null ? "" : obstacle.Speed < 0 ? " down" : " up"));
            }
            Console.WriteLine("  road: " + string.Join(", ", road));
        }
    }

    // Lanes 0 to 3 from the left, their centers at x -6, -2, 2 and 6.
    private static float Lane(float x)
    {
        return (x + 6) / Player.LineWidth;
    }

    private static bool OnScreen(Transform node)
    {
        var p = node.position;
        return node.gameObject.activeInHierarchy && Math.Abs(p.x) <= ScreenHalfWidth && Math.Abs(p.y) <= ScreenHalfHeight;
    }

    private static string Path(Transform node)
    {
        // Recursion stops at a node whose grandparent is null, which drops only the root. A button
        // under Main prints as UI/Main/Play, a path that click accepts as it is.
        return node.parent == null || node.parent.parent == null ? node.name : Path(node.parent) + "/" + node.name;
    }
}
