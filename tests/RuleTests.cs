/*
 * Checks the rules beneath the jobs one at a time: Data persistence through PlayerPrefs, when
 * session summaries are sent, the ad counters, the cup bands, garage index wrapping and purchases,
 * coin chain lanes, edge bounces and the rate prompt. Some tests build Data or GameAdManager
 * directly after Start and never load the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

// The rules that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void Data_WhatOneDataSetsANewDataReadsBack()
    {
        Start();
        var data = new Data();
        data.BestScore = 120;
        data.UpdateCoins(7);
        data.SelectedCar = 2;
        data.SetCarBought(2, true);
        data.RateMeEnabled = false;

        // EngineHost.Reset drops engine state between the writes and the read, so every value here
        // must come back from PlayerPrefs.
        EngineHost.Reset();
        var read = new Data();
        Assert.Equal(120, read.BestScore);
        Assert.Equal(7, read.TotalCoins);
        Assert.Equal(2, read.SelectedCar);
        Assert.True(read.IsCarBought(2));
        // Only car 2 was marked as bought, so car 1 stays unbought.
        Assert.False(read.IsCarBought(1));
        Assert.False(read.RateMeEnabled);
    }

    [Fact]
    public void Data_TheSessionSummaryIsSentOnlyAfterADeath()
    {
        Load();
        // A pause before any crash sends no session summary; after one crash, the next pause sends
        // it.
        EngineHost.SendPause(true);
        Assert.False(Tracked("Session:Deathes"));
        EngineHost.SendPause(false);
        Race();
        Crash();
        EngineHost.SendPause(true);
        Assert.True(Tracked("Session:Deathes"));
    }

    [Fact]
    public void Data_ASessionAfterAResumeCountsOnlyItsOwnCoins()
    {
        Load();
        Race();
        Game.Coins = 3;
        Crash();
        // The pause and resume split play into two sessions, so the coin hits are 3 and 2 rather
        // than a running 5.
        EngineHost.SendPause(true);
        EngineHost.SendPause(false);
        Race("UI/GameOver/VehicleSelection/Replay");
        Game.Coins = 2;
        Crash();
        EngineHost.SendPause(true);
        var coins = GoogleAnalytics.Client.Hits.Where(h => h.Category == "Session" && h.Action == "Coins").Select(h => h.Value);
        Assert.Equal(new[] { 3, 2 }, coins);
    }

    [Fact]
    public void Ads_MoreThanThreeStartsShowTheMainNetworkThenTheNextWhenItHasNoMore()
    {
        Start();
        var ads = new GameAdManager();
        // The first three starts show nothing and the fourth goes to the first network. Three more
        // show nothing, and the eighth goes to the second network.
        for (int i = 0; i < 3; i++)
        {
            ads.ShowInterstitial();
        }
        Assert.False(Said("[ad]"));
        ads.ShowInterstitial();
        Assert.True(Said("[ad] AdBuddiz shows an interstitial"));

        for (int i = 0; i < 3; i++)
        {
            ads.ShowInterstitial();
        }
        Assert.False(Said("[ad] UnityAds"));
        ads.ShowInterstitial();
        Assert.True(Said("[ad] UnityAds shows defaultVideoAndPictureZone"));
    }

    [Fact]
    public void Ads_OneStartAfterNinetySecondsShowsAnAd()
    {
        Start();
        var ads = new GameAdManager();
        // 89 seconds is under the ninety-second gap, so no ad shows; two more seconds make 91 in
        // all, which passes it.
        Wait(89);
        ads.ShowInterstitial();
        Assert.False(Said("[ad]"));
        Wait(2);
        ads.ShowInterstitial();
        Assert.True(Said("[ad] AdBuddiz"));
    }

    [Fact]
    public void Ads_NoneOnceRemoveAdsIsBought()
    {
        Start();
        var ads = new GameAdManager();
        UM_InAppPurchaseManager.instance.MarkPurchased("RemoveAds");
        // With RemoveAds owned, neither the 91 seconds nor five starts bring an ad.
        Wait(91);
        for (int i = 0; i < 5; i++)
        {
            ads.ShowInterstitial();
        }
        Assert.False(Said("[ad]"));
    }

    [Fact]
    public void Board_CupThresholdsAndTheRecordText()
    {
        Load();
        var cup = Find<tk2dSprite>("UI/GameOver/ScoreBoard/Cup");
        var record = Root.transform.Find("UI/GameOver/ScoreBoard/ScoreRecordText").gameObject;
        // Worked bands: 10 and 80 get no cup, 81 and 150 get bronze, 151 and 300 get silver, and
        // 301 gets gold. Fail is called directly each time on the same board.
        var cups = new[] { null, "icon_bronze", null, "icon_bronze", "icon_silver", "icon_silver", "icon_gold" };
        var scores = new[] { 10, 81, 80, 150, 151, 300, 301 };
        for (int i = 0; i < scores.Length; i++)
        {
            Game.Score = scores[i];
            Game.Fail();
            Assert.Equal(cups[i] != null, cup.gameObject.activeSelf);
            if (cups[i] != null)
            {
                Assert.Equal(cups[i], cup.CurrentSprite.name);
            }
            // Each score beats the best so far except 80, which is under 81, so only then does the
            // plain score text show instead of the record text.
            Assert.Equal(i != 2, record.activeSelf);
            Assert.Equal(i == 2, Root.transform.Find("UI/GameOver/ScoreBoard/ScoreText").gameObject.activeSelf);
        }
        Assert.Equal("301", Text("UI/GameOver/ScoreBoard/Best"));
    }

    [Fact]
    public void Garage_IndexesWrapAndCoinsBuyOnlyCoinCarsTheyCover()
    {
        Start();
        PlayerPrefs.SetInt("TotalCoins", 100);
        Root = Scene.Load();
        Wait(0.1f);
        var garage = Find<Garage>("Garage");
        // With four cars, -1 wraps to 3, 4 to 0 and 9 to 1.
        Assert.Equal(3, garage.GetIndex(-1));
        Assert.Equal(0, garage.GetIndex(4));
        Assert.Equal(1, garage.GetIndex(9));

        // Neither car 3 nor car 2 can be bought with these coins, so the total stays 100. Car 1 at
        // 50 can be bought, which leaves 50 and a saved purchase.
        garage.BuyCar(3);
        garage.BuyCar(2);
        Assert.False(garage.PlayerCars[3].IsBought);
        Assert.False(garage.PlayerCars[2].IsBought);
        Assert.Equal(100, Game.Data.TotalCoins);
        garage.BuyCar(1);
        Assert.True(new Data().IsCarBought(1));
        Assert.Equal(50, Game.Data.TotalCoins);
    }

    [Fact]
    public void Garage_AnInAppCarIsChosenOnlyOnceTheStoreSoldIt()
    {
        Load();
        Race();
        Crash();
        for (int i = 0; i < 3; i++)
        {
            Click("UI/GameOver/VehicleSelection/Next");
        }
        // Three Nexts from car 0 reach car 3. Unpaid, the purchase leaves the selection at 0 both
        // in the garage and in PlayerPrefs.
        Click("UI/GameOver/VehicleSelection/BuyInApp");
        Assert.Equal(0, Find<Garage>("Garage").SelectedCar);
        Assert.Equal(0, new Data().SelectedCar);
        Assert.Equal("car_player_1", Find<tk2dSprite>("Player").CurrentSprite.name);

        // Once the store holds the product, the same click selects car 3 and saves it.
        UM_InAppPurchaseManager.instance.MarkPurchased("car_gold");
        Click("UI/GameOver/VehicleSelection/BuyInApp");
        Assert.Equal(3, Find<Garage>("Garage").SelectedCar);
        Assert.Equal(3, new Data().SelectedCar);
    }

    [Fact]
    public void Coins_AChainKeepsToTheLanesAndDriftsOneLaneAtATime()
    {
        Load();
        var generator = Find<CoinGenerator>("Coins");
        // GetComponentsInChildren(true) counts inactive coins too; the chain is taken as the coins
        // at height 72 or more, sorted by height.
        generator.Clear();
        generator.SpawnCoins(10, -10);
        var chain = Root.transform.Find("Coins").GetComponentsInChildren<Coin>(true)
            .Select(c => c.transform.position).Where(p => p.y >= 72).OrderBy(p => p.y).ToList();

        Assert.Equal(10, chain.Count);
        // Every coin sits on one of the four lanes, neighbours differ by at most one lane (4
        // units), and at least one step changes lane.
        Assert.All(chain, p => Assert.Contains(p.x, new[] { -6f, -2f, 2f, 6f }));
        Assert.All(chain.Skip(1).Zip(chain, (a, b) => a.x - b.x), d => Assert.InRange(d, -4f, 4f));
        Assert.Contains(chain.Skip(1).Zip(chain, (a, b) => a.x - b.x), d => d != 0);
    }

    [Fact]
    public void Player_BouncesBackFromEitherEdge()
    {
        Load();
        Click("UI/Main/Play");
        Wait(1);
        // From 0, two left taps reach -2 and -6. The third hits the edge, bounces back to -6 and
        // plays BorderBang once.
        for (int i = 0; i < 3; i++)
        {
            Tap(true);
            Wait(1);
        }
        Assert.Equal(-6, Car.position.x, 2);
        Assert.Single(Audio.Played, "BorderBang");

        // Four right taps go to -2, 2 and 6, then bounce at the right edge for a second
        // BorderBang.
        for (int i = 0; i < 4; i++)
        {
            Tap(false);
            Wait(1);
        }
        Assert.Equal(6, Car.position.x, 2);
        Assert.Equal(2, Audio.Played.Count(c => c == "BorderBang"));
    }

    [Fact]
    public void RateMe_RatingOpensTheStorePageAndTurnsThePromptOff()
    {
        Load();
        var rateMe = Find<RateMeManager>("RateMe");
        rateMe.ShowRateMe();
        MobileNativeRateUs.Open.Answer(MNDialogResult.RATED);
        Assert.True(Said("[browser] opens market://details?id="));
        Assert.True(Tracked("RateMe:Rated"));
        // After rating, 361 seconds pass the six-minute mark, yet the prompt is not due again.
        Wait(361);
        Assert.False(rateMe.IsTimeToShow);
    }
}
