/*
 * Decides when to show an interstitial ad across four ad service integrations, with the first one
 * treated as the main service. A shared gate lets an ad through only after more than three show
 * requests or once the timeout has passed. Showing an ad resets both the request count and the
 * timeout. Ads are skipped entirely once the remove-ads product is purchased.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameAdManager
{
    private const float InterstitialTimeout = 90;
    private const int InterstitialTryout = 3;
    private float _interstitialShowTime;
    private float _interstitialTries;
    private bool _adsRemoved;

	private List<IAdService> _adServices;
	private IAdService _mainAdService;

    public GameAdManager()
    {
		_adServices = new List<IAdService> ();
		_mainAdService = new AdBuddizIntegration ();

		_adServices.Add (_mainAdService);
		_adServices.Add (new UnityAdsIntegration ());
		_adServices.Add (new ChartBoostIntegration ());
		_adServices.Add (new AdMobIntegration ());

        _interstitialTries = 0;
        _interstitialShowTime = Time.realtimeSinceStartup + InterstitialTimeout;
    }

    public void ShowInterstitial()
    {
        if (AdsRemoved())
        {
            return;
        }

        _interstitialTries++;
        if (_mainAdService != null)
        {
            if (!TryToShowAd(_mainAdService))
            {
                if (_mainAdService.NoMoreAvailableAds == false)
                {
                    // While the main service still has ads to offer, a failed attempt waits for a
                    // later call instead of falling back; the fallback loop starts with the main
                    // service again.
                    return;
                }
            }
        }
		foreach (IAdService service in _adServices)
		{
            if (TryToShowAd(service))
            {
                break;
            }
		}
    }

    private bool TryToShowAd(IAdService adService)
    {
        if (!adService.IsInterstitialReady)
        {
            return false;
        }
        // The constructor sets the deadline 90 s ahead, so the fourth call passes right away, as
        // does any call after 90 s.
        if (_interstitialTries <= InterstitialTryout && Time.realtimeSinceStartup <= _interstitialShowTime)
        {
            return false;
        }
        _interstitialTries = 0;
        _interstitialShowTime = Time.realtimeSinceStartup + InterstitialTimeout;

        adService.ShowInterstitial();
        return true;
    }

    private void ExtendNoAdsPeriod()
    {
        _interstitialTries = -6;
        // Starting tries at -6 needs ten calls to exceed 3, and the deadline moves 270 s ahead.
        _interstitialShowTime = Time.realtimeSinceStartup + InterstitialTimeout*3;
    }

    private bool AdsRemoved()
    {
        if(!_adsRemoved)
        {
            // Only a positive result is cached, so the store is asked again on each call until the
            // product is bought.
            _adsRemoved = UM_InAppPurchaseManager.instance.IsProductPurchased("RemoveAds");
        }
        return _adsRemoved;
    }
}
