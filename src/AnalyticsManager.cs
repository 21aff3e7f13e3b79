using UnityEngine;

public static class AnalyticsManager
{
    public static void TrackButton(string buttonName)
    {
        GA.API.Design.NewEvent("Button:" + buttonName);
        GoogleAnalytics.Client.SendEventHit("Button", buttonName, string.Empty, -1);
    }

    public static void TrackRace(int score, int coins, float time, string vehicleSpriteName)
    {
        GA.API.Design.NewEvent("Race:Score", score);
        GA.API.Design.NewEvent("Race:Coins", coins);
        GA.API.Design.NewEvent("Race:Time", time);
        GA.API.Design.NewEvent("Race:Car:" + vehicleSpriteName);

        GoogleAnalytics.Client.SendEventHit("Race", "Score", string.Empty, score);
        GoogleAnalytics.Client.SendEventHit("Race", "Coins", string.Empty, coins);
        GoogleAnalytics.Client.SendEventHit("Race", "Time", string.Empty, Mathf.FloorToInt(time));
        GoogleAnalytics.Client.SendEventHit("Race", "Car", vehicleSpriteName, -1);
    }

    public static void TrackSession(int score, int coins, int deathes, float time)
    {
        GA.API.Design.NewEvent("Session:Score", score);
        GA.API.Design.NewEvent("Session:Coins", coins);
        GA.API.Design.NewEvent("Session:Deathes", deathes);
        GA.API.Design.NewEvent("Session:Time", time);

        GoogleAnalytics.Client.SendEventHit("Session", "Score", string.Empty, score);
        GoogleAnalytics.Client.SendEventHit("Session", "Coins", string.Empty, coins);
        GoogleAnalytics.Client.SendEventHit("Session", "Deathes", string.Empty, deathes);
        GoogleAnalytics.Client.SendEventHit("Session", "Time", string.Empty, Mathf.FloorToInt(time));
    }
    
    public static void TrackCarBuying(string name)
    {
        GA.API.Design.NewEvent("CarBuying:" + name);
        GoogleAnalytics.Client.SendEventHit("CarBuying", name, string.Empty, -1);
    }
	
	public static void TrackAds(string AdsType)
    {
        GA.API.Design.NewEvent("Ads:" + AdsType);
        GoogleAnalytics.Client.SendEventHit("Ads", AdsType, string.Empty, -1);
    }
	
	public static void TrackInApp(string inAppName, string result)
    {
        GA.API.Design.NewEvent("InApp:" + inAppName + ":" + result);
        GoogleAnalytics.Client.SendEventHit("InApp", inAppName, result, -1);
    }
	
	public static void TrackRateMe(string result)
    {
        GA.API.Design.NewEvent("RateMe:" + result);
        GoogleAnalytics.Client.SendEventHit("RateMe", result, string.Empty, -1);
    }
	
	public static void TrackSource()
	{
		string SourceStore = "None";
		#if UNITY_IOS
		 SourceStore = "IOS";
		#endif
		#if UNITY_ANDROID
		 SourceStore = "Android";
		#endif	
		SourceStore = SourceStore+"Store";
		GA.API.Design.NewEvent("Source:" + SourceStore);
        GoogleAnalytics.Client.SendEventHit("Source", SourceStore, string.Empty, -1);
	}
}
