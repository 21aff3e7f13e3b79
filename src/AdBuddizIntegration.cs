/*
 * Wraps the AdBuddiz binding behind IAdService for interstitials only. Rewarded video is never
 * ready, and showing it does nothing. The constructor configures and caches ads, then hooks the
 * manager's static show events. Those callbacks keep NoMoreAvailableAds in step with what the SDK
 * reports.
 */
using UnityEngine;

public class AdBuddizIntegration : IAdService
{
	public AdBuddizIntegration()
	{
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ANDROID_PUBLISHER_KEY");
		AdBuddizBinding.SetIOSPublisherKey("YOUR_IOS_PUBLISHER_KEY"); 
		AdBuddizBinding.CacheAds();
		
		NoMoreAvailableAds = false;
		
		AdBuddizManager.didFailToShowAd += DidFailToShowAd;
		AdBuddizManager.didShowAd += DidShowAd;
	}
	
	public string Name { get { return "AdBuddiz"; } }
	public bool NoMoreAvailableAds { get; private set; }
	
	public bool IsInterstitialReady
	{
		get 
		{
			var isReadyToShowAd = AdBuddizBinding.IsReadyToShowAd();
			if(isReadyToShowAd)
			{
				NoMoreAvailableAds = false;
			}
			else
			{
				AdBuddizBinding.ShowAd();
			}
			
			return isReadyToShowAd;
		}
	}
	
	public void ShowInterstitial()
	{
		if(IsInterstitialReady)
		{
			AdBuddizBinding.ShowAd();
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
	
	private void DidFailToShowAd(string adBuddizError)
	{
		// Only this exact error code sets the flag; any other failure leaves it unchanged.
		if (adBuddizError == "NO_MORE_AVAILABLE_ADS")
		{
			NoMoreAvailableAds = true;
		}
	}
	
	private void DidShowAd()
	{
		NoMoreAvailableAds = false;
	}
}
