// Stand-in for the native dialogs and sharing of a mobile plug-in: each prints one line of what it
// would show. The rate dialog stays open until the host answers it.
using System;
using UnityEngine;

public enum MNDialogResult
{
    RATED,
    REMIND,
    DECLINED
}

public class MobileNativeRateUs
{
    // The rate dialog on screen, if any.
    public static MobileNativeRateUs Open;

    private readonly string _title;
    private readonly string _message;
    private string _url;

    public event Action<MNDialogResult> OnComplete = delegate { };

    public MobileNativeRateUs(string title, string message)
    {
        _title = title;
        _message = message;
    }

    public void SetAndroidAppUrl(string url)
    {
        _url = url;
    }

    public void Start()
    {
        Console.WriteLine("[dialog] " + _title + " " + _message + " (rated, remind, declined)");
        Open = this;
    }

    public void Answer(MNDialogResult result)
    {
        Open = null;
        OnComplete(result);
        if (result == MNDialogResult.RATED)
        {
            Application.OpenURL(_url);
        }
    }
}

public static class MNP
{
    public static void HidePreloader()
    {
    }
}

public static class UM_ShareUtility
{
    public static void TwitterShare(string status, Texture2D texture)
    {
        Print("Twitter", status, texture);
    }

    public static void FacebookShare(string message, Texture2D texture)
    {
        Print("Facebook", message, texture);
    }

    public static void ShareMedia(string caption, string message, Texture2D texture)
    {
        Print("the share sheet (" + caption + ")", message, texture);
    }

    private static void Print(string where, string text, Texture2D texture)
    {
        Console.WriteLine("[share] to " + where + ": " + text + " with a " + texture.width + "x" + texture.height + " image");
    }
}
