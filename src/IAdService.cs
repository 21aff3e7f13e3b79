/// <summary>
/// One ad network, as GameAdManager sees it.
/// </summary>
public interface IAdService
{
	string Name { get; }
	bool NoMoreAvailableAds { get; }
	bool IsInterstitialReady { get; }
	void ShowInterstitial();
	bool IsRewardedVideoReady { get; }
	void ShowRewardedVideo();
}
