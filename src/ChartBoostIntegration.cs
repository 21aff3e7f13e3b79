/*
 * Adapts the Chartboost SDK at its default location to IAdService; NoMoreAvailableAds always
 * reports true.
 */
using UnityEngine;

public class ChartBoostIntegration : IAdService
{
	public ChartBoostIntegration()
	{
	}
	
	public string Name { get { return "Chartboost"; } }
	public bool NoMoreAvailableAds { get { return true; } }
	
	public bool IsInterstitialReady
	{
		get 
		{
			// Reading readiness has a side effect: if nothing is cached, it requests a cache, then
			// returns the SDK's answer re-read after that request.
			if(!ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
			{
				ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
			}
		
			return ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}
	
	public void ShowInterstitial()
	{
		if(IsInterstitialReady)
		{
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}
	
	/// <summary>
	/// Rewarded video uses the same check-then-cache pattern, and ShowRewardedVideo shows only when
	/// this reports ready.
	/// </summary>
	public bool IsRewardedVideoReady
	{
		get
		{
			if(!ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
			{
				ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
			}
			
			return ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default);
		}
	}
	
	public void ShowRewardedVideo()
	{
		if(IsRewardedVideoReady)
		{
			ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
		}
	}
}
