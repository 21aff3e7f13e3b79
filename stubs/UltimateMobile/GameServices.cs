// Stand-in for the sign-in and game services (leaderboards, achievements) of a mobile plug-in: it
// connects at once, keeps scores and achievements in memory and prints what it would show.
using System;
using System.Collections.Generic;
using UnityEngine;

// One instance a scene, on an object of its own, made when first asked for.
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    public static T instance
    {
        get { return FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>(); }
    }
}

public enum UM_ConnectionState
{
    UNDEFINED,
    CONNECTED
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    public readonly Dictionary<string, int> Scores = new Dictionary<string, int>();
    public readonly List<string> Unlocked = new List<string>();
    public readonly Dictionary<string, int> Increments = new Dictionary<string, int>();

    public UM_ConnectionState ConnectionSate { get; private set; }

    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTED;
    }

    public void SubmitScore(string leaderboardId, int score)
    {
        Scores[leaderboardId] = score;
    }

    public void UnlockAchievement(string id)
    {
        Unlocked.Add(id);
    }

    public void IncrementAchievement(string id, int steps)
    {
        int sum;
        Increments.TryGetValue(id, out sum);
        Increments[id] = sum + steps;
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Console.WriteLine("[game services] shows the leaderboard " + leaderboardId);
    }

    public void ShowAchievementsUI()
    {
        Console.WriteLine("[game services] shows the achievements");
    }
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
    public void EnableImmersiveMode()
    {
    }
}
