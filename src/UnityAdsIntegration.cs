/*
 * Shows Unity Ads interstitials and rewarded videos from two named zones, using one set of show
 * options that pauses the game. NoMoreAvailableAds always reports true.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsIntegration : IAdService
{
	private ShowOptions _showOptions;
	
	public UnityAdsIntegration()
	{
		if (!Advertisement.isSupported)
		{
			// On an unsupported platform nothing is initialized and _showOptions stays null.
			// Advertisement.isInitialized then stays false, so both readiness checks fail and no
			// Show call is made.
			return;
		}
		
		string gameId = "YOUR_UNITY_ADS_GAME_ID";
		Advertisement.allowPrecache = true;
		
		Advertisement.Initialize (gameId, false);
		
		_showOptions = new ShowOptions();
		_showOptions.pause = true;    
		_showOptions.resultCallback = OnShowResult;
	}
	
	public string Name { get { return "UnityAds"; } }
	public bool NoMoreAvailableAds { get { return true; } }
	
	private void OnShowResult(ShowResult result)
	{
		
	}
	
	public bool IsInterstitialReady
	{
		get 
		{
			return Advertisement.isInitialized && Advertisement.isReady("defaultVideoAndPictureZone");
		}
	}
	
	public void ShowInterstitial()
	{
		if(IsInterstitialReady)
		{
			Advertisement.Show("defaultVideoAndPictureZone", _showOptions);
		}
	}
	
	public bool IsRewardedVideoReady
	{
		get
		{
			return Advertisement.isInitialized && Advertisement.isReady("rewardedVideoZone");
		}
	}
	
	public void ShowRewardedVideo()
	{
		if(IsRewardedVideoReady)
		{
			Advertisement.Show("rewardedVideoZone", _showOptions);
		}
	}
}
