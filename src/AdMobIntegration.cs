/*
 * Drives AdMob interstitials through a single _loaded flag. The Loaded callback raises it, and
 * opening, closing or a failed load clears it and immediately requests the next ad, so one request
 * is always in flight. NoMoreAvailableAds is never assigned and stays false.
 */
using UnityEngine;

public class AdMobIntegration : IAdService
{
	private bool _loaded;
	
	public AdMobIntegration()
	{
		GoogleMobileAd.Init();
		GoogleMobileAd.AddKeyword("game");
		
		// Handlers are attached before the first load request so that its Loaded or FailedLoading
		// event is not missed.
		GoogleMobileAd.OnInterstitialLoaded += Loaded;
		GoogleMobileAd.OnInterstitialClosed += Closed;
		GoogleMobileAd.OnInterstitialOpened += Opened;
		GoogleMobileAd.OnInterstitialFailedLoading += FailedLoading;
		
		_loaded = false;
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	public string Name { get { return "AdMob"; } }
	public bool NoMoreAvailableAds { get; private set; }
	
	public bool IsInterstitialReady
	{
		get 
		{
			return _loaded;
		}
	}
	
	public void ShowInterstitial()
	{
		if(IsInterstitialReady)
		{
			GoogleMobileAd.ShowInterstitialAd();
		}
	}
	
	public bool IsRewardedVideoReady
	{
		get
		{
			return false;
		}
	}
	
	public void ShowRewardedVideo()
	{	
	}
	
	private void Loaded()
	{
		_loaded = true;
	}
	
	private void Closed()
	{
		_loaded = false;
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	private void Opened()
	{
		_loaded = false;
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	private void FailedLoading()
	{
		_loaded = false;
		GoogleMobileAd.LoadInterstitialAd();
	}
}
