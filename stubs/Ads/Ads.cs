// Stand-ins for three ad networks (AdBuddiz, AdMob, Chartboost). Each has one ad ready once asked to
// cache, load or initialize; showing it prints one line naming the network, raises the network's
// callbacks and uses the ad up.
using System;

public static class AdBuddizBinding
{
    private static bool _ready;

    public static void SetAndroidPublisherKey(string key)
    {
    }

    public static void SetIOSPublisherKey(string key)
    {
    }

    public static void CacheAds()
    {
        _ready = true;
    }

    public static bool IsReadyToShowAd()
    {
        return _ready;
    }

    public static void ShowAd()
    {
        if (!_ready)
        {
            AdBuddizManager.didFailToShowAd("NO_MORE_AVAILABLE_ADS");
            return;
        }
        _ready = false;
        Console.WriteLine("[ad] AdBuddiz shows an interstitial");
        AdBuddizManager.didShowAd();
    }
}

public static class AdBuddizManager
{
    public static Action<string> didFailToShowAd = delegate { };
    public static Action didShowAd = delegate { };
}

public static class GoogleMobileAd
{
    private static bool _ready;

    public static event Action OnInterstitialLoaded = delegate { };
    public static event Action OnInterstitialOpened = delegate { };
    public static event Action OnInterstitialClosed = delegate { };
    public static event Action OnInterstitialFailedLoading = delegate { };

    public static void Init()
    {
    }

    public static void AddKeyword(string keyword)
    {
    }

    public static void LoadInterstitialAd()
    {
        // Reports the ad loaded at once, inside this call. The real plug-in loads over the network
        // and raises OnInterstitialLoaded or OnInterstitialFailedLoading later.
        _ready = true;
        OnInterstitialLoaded();
    }

    public static void ShowInterstitialAd()
    {
        if (!_ready)
        {
            return;
        }
        _ready = false;
        Console.WriteLine("[ad] AdMob shows an interstitial");
        OnInterstitialOpened();
        // Opened and Closed fire together here. With the real plug-in, Closed comes only when the
        // player dismisses the ad.
        OnInterstitialClosed();
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        private static bool _interstitial;
        private static bool _rewardedVideo;

        public static bool hasInterstitial(CBLocation location)
        {
            return _interstitial;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            _interstitial = true;
        }

        public static void showInterstitial(CBLocation location)
        {
            _interstitial = false;
            Console.WriteLine("[ad] Chartboost shows an interstitial");
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return _rewardedVideo;
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            _rewardedVideo = true;
        }

        public static void showRewardedVideo(CBLocation location)
        {
            _rewardedVideo = false;
            Console.WriteLine("[ad] Chartboost shows a rewarded video");
        }
    }
}
