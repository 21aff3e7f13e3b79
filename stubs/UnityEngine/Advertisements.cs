// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: supported, with one ad ready
// once initialized; showing it prints one line and uses it up.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool _ready;

        public static bool isSupported { get { return true; } }
        public static bool allowPrecache { get; set; }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
            _ready = true;
        }

        public static bool isReady(string zone)
        {
            return _ready;
        }

        public static void Show(string zone, ShowOptions options)
        {
            Console.WriteLine("[ad] UnityAds shows " + zone);
            _ready = false;
            options.resultCallback(ShowResult.Finished);
        }
    }
}
