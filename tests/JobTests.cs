using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

// One test for each job of shared/JOBS.md, driven through the scene as the start builds it.
public class JobTests
{
    [Fact]
    public void Job01_StartReadsSavedProgressAndShowsTheMainMenu()
    {
        // Start is used without Load so the saved values below are in PlayerPrefs before the scene
        // first reads them; Load would build the scene before they were set.
        Start();
        PlayerPrefs.SetInt("BestScore", 42);
        PlayerPrefs.SetInt("TotalCoins", 80);
        PlayerPrefs.SetInt("SelectedCar", 1);
        PlayerPrefs.SetInt("CarBought1", 1);
        Root = Scene.Load();
        Wait(1);

        Assert.Equal(0, Root.transform.Find("UI/Main").position.y);
        Assert.Equal(0, Find<tk2dSprite>("UI/BlackSplash").color.a);
        Assert.Equal(42, Game.Data.BestScore);
        Assert.Equal(80, Game.Data.TotalCoins);
        // Car indexes count from zero while sprite names count from one, so SelectedCar 1 shows
        // car_player_2.
        Assert.Equal("car_player_2", Find<tk2dSprite>("Player").CurrentSprite.name);
        // No CarBought0 key was set, yet car 0 reads as bought, so the first car needs no purchase
        // record.
        Assert.True(Game.Data.IsCarBought(0));
        Assert.False(Car.gameObject.activeSelf);
    }

    [Fact]
    public void Job02_PlayResetsTheRaceAndTheTutorialStartsTraffic()
    {
        Load();
        // Play without the tutorial click leaves the race waiting: the car is placed at x 0, but
        // the traffic object stays inactive.
        Click("UI/Main/Play");
        Wait(1);
        Assert.True(Car.gameObject.activeSelf);
        Assert.Equal(0, Car.position.x);
        Assert.StartsWith("road_", Find<tk2dTiledSprite>("Road").CurrentSprite.name);
        Assert.True(Find<tk2dUIItem>("UI/Game/Tutorial").enabled);
        Assert.False(Root.transform.Find("Traffic").gameObject.activeSelf);

        // The tutorial click starts the race, and half a second (30 frames) is enough for traffic
        // to spawn with at least one obstacle at a negative Speed.
        Click("UI/Game/Tutorial");
        Wait(0.5f);
        Assert.True(Game.IsPlaying);
        Assert.True(Root.transform.Find("Coins").gameObject.activeSelf);
        Assert.Contains(Root.transform.Find("Traffic").GetComponentsInChildren<Obstacle>(false), o => o.Speed < 0);
    }

    [Fact]
    public void Job03_TapsSteerTheCarOneLane()
    {
        Load();
        Click("UI/Main/Play");
        Wait(1);
        // The tires clip is checked right after the tap, because the animator clears CurrentClip
        // once the clip's length has passed.
        Tap(true);
        Assert.Contains(Root.transform.Find("Animations").GetComponentsInChildren<tk2dSpriteAnimator>(false), a => a.CurrentClip.name == "tires");
        Wait(1);
        // One lane is 4 units: a left tap from 0 ends at -2, and a right tap from there ends at 2,
        // each to two decimal places after the one-second slide.
        Assert.Equal(-2, Car.position.x, 2);
        Tap(false);
        Wait(1);
        Assert.Equal(2, Car.position.x, 2);
        Assert.Equal(2, Audio.Played.Count(c => c == "Steer"));
    }

    [Fact]
    public void Job04_EachCarPassedScoresAPoint()
    {
        // Seed 1 fixes the traffic, so the same cars are passed in five seconds on every run and
        // the score is above zero.
        Load(1);
        Race();
        Wait(5);
        Assert.True(Game.Score > 0);
        Assert.Equal(Game.Score.ToString(), Text("UI/Game/Score"));
        // Count plays once per point, so its number of plays equals the score.
        Assert.Equal(Game.Score, Audio.Played.Count(c => c == "Count"));
    }

    [Fact]
    public void Job05_ATouchedCoinCountsAndShowsThePanel()
    {
        Load();
        Race();
        // The left tap moves the car to the -2 lane before the coin block is spawned.
        Tap(true);
        Find<CoinGenerator>("Coins").SpawnCoinsBlock(1, 5, -10);
        Wait(1.5f);
        // Four coins of the block are touched within 1.5 seconds; each adds one to Coins and plays
        // Coin once.
        Assert.Equal(4, Game.Coins);
        Assert.Equal(4, Audio.Played.Count(c => c == "Coin"));
        Assert.Equal("4", Text("UI/Game/CoinPanel/Coins"));
        // The coin panel slides in to x 0 on a pickup and is back at -14 two seconds later.
        Assert.Equal(0, Root.transform.Find("UI/Game/CoinPanel").localPosition.x, 1);
        Wait(2);
        Assert.Equal(-14, Root.transform.Find("UI/Game/CoinPanel").localPosition.x, 1);
    }

    [Fact]
    public void Job06_ACrashShowsTheBoardAndSavesTheRace()
    {
        Load();
        Race();
        // Score and coins are set directly to give the board known values. The score is read again
        // after the crash because cars passed while waiting can raise it.
        Game.Score = 160;
        Game.Coins = 5;
        Crash();
        string score = Game.Score.ToString();

        Assert.True(Root.transform.Find("UI/GameOver").gameObject.activeSelf);
        Assert.Equal(score, Text("UI/GameOver/ScoreBoard/Score"));
        // Fresh prefs hold no best score, so this race is a record: Best equals Score and the
        // record text shows.
        Assert.Equal(score, Text("UI/GameOver/ScoreBoard/Best"));
        Assert.True(Root.transform.Find("UI/GameOver/ScoreBoard/ScoreRecordText").gameObject.activeSelf);
        Assert.Equal("5", Text("UI/GameOver/ScoreBoard/Coins"));
        Assert.Equal("5", Text("UI/GameOver/CoinsAnchor/CoinPanel/Coins"));
        // The score stays in the 151 to 300 band that RuleTests checks, so the cup is silver.
        Assert.Equal("icon_silver", Find<tk2dSprite>("UI/GameOver/ScoreBoard/Cup").CurrentSprite.name);
        Assert.Contains("CrashBang", Audio.Played);
        Assert.Contains("Cup", Audio.Played);
        // The crash saves the best score and the coin total; TotalCoins is 5 because fresh prefs
        // began with none.
        Assert.Equal(Game.Score, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(5, PlayerPrefs.GetInt("TotalCoins"));
        // A silver-band score unlocks Beginner and Silver in that order, and each crash adds one
        // to the Roadcrasher count.
        Assert.Equal(new[] { "Beginner", "Silver" }, UM_GameServiceManager.instance.Unlocked);
        Assert.Equal(Game.Score, UM_GameServiceManager.instance.Scores["Score"]);
        Assert.Equal(1, UM_GameServiceManager.instance.Increments["Roadcrasher"]);
        // After the crash the gift button state moves from NAKED, which Start set, to BADGE.
        Assert.Equal(GiftizBinding.GiftizButtonState.BADGE, GiftizBinding.giftizButtonState);
    }

    [Fact]
    public void Job07_ReplayOrExitFromTheBoard()
    {
        Load();
        Race();
        Crash();
        // Replay hides the board and restarts the race in its tutorial state. A second crash then
        // checks that Exit returns to the main menu with Play enabled.
        Click("UI/GameOver/VehicleSelection/Replay");
        Wait(1);
        Assert.False(Root.transform.Find("UI/GameOver").gameObject.activeSelf);
        Assert.True(Car.gameObject.activeSelf);
        Assert.True(Find<tk2dUIItem>("UI/Game/Tutorial").enabled);

        Click("UI/Game/Tutorial");
        Crash();
        Click("UI/GameOver/Exit");
        Wait(1);
        Assert.False(Root.transform.Find("UI/GameOver").gameObject.activeSelf);
        Assert.Equal(0, Root.transform.Find("UI/Main").position.y);
        Assert.True(Find<tk2dUIItem>("UI/Main/Play").enabled);
    }

    [Fact]
    public void Job08_PauseFreezesTheGameByButtonAndInTheBackground()
    {
        Load();
        Race();
        Click("UI/Game/PauseButton");
        // Click runs one frame, so timeScale is read after the pause button's handler has run.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Root.transform.Find("UI/Game/Pause").gameObject.activeSelf);
        Click("UI/Game/Pause/Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Root.transform.Find("UI/Game/PauseButton").gameObject.activeSelf);

        // This pause comes from the engine, not from a button. The road's y position must not
        // change over the next 60 frames.
        EngineHost.SendPause(true);
        var before = Root.transform.Find("Road").position.y;
        Wait(1);
        Assert.Equal(before, Root.transform.Find("Road").position.y);
        EngineHost.SendPause(false);
        // Returning from the background does not resume: timeScale stays 0 and the music stays
        // stopped until Resume is pressed.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Audio.isPlaying);
    }

    [Fact]
    public void Job09_BrowseAndBuyCarsOnTheBoard()
    {
        // Load is not used so that 60 coins are saved before the scene reads them; the one-second
        // wait inside Race lets the scene start.
        Start();
        PlayerPrefs.SetInt("TotalCoins", 60);
        Root = Scene.Load();
        Race();
        Crash();
        // Next moves from car 0 to car 1, which is priced 50; with 60 coins the enabled Buy
        // graphic shows.
        Click("UI/GameOver/VehicleSelection/Next");
        Assert.Equal("car_player_2", Find<tk2dSprite>("UI/GameOver/VehicleSelection/Car").CurrentSprite.name);
        Assert.Equal("50", Text("UI/GameOver/VehicleSelection/Buy"));
        Assert.True(Root.transform.Find("UI/GameOver/VehicleSelection/Buy/ButtonGraphicEnabled").gameObject.activeSelf);
        // Buying selects car 1 and takes its price, so 60 - 50 leaves 10 coins.
        Click("UI/GameOver/VehicleSelection/Buy");
        Assert.Equal(1, Find<Garage>("Garage").SelectedCar);
        Assert.Equal("10", Text("UI/GameOver/CoinsAnchor/CoinPanel/Coins"));
        Assert.Contains("BuySound", Audio.Played);

        Click("UI/GameOver/VehicleSelection/Next");
        // With 10 coins left, car 2 shows the disabled Buy graphic.
        Assert.True(Root.transform.Find("UI/GameOver/VehicleSelection/Buy/ButtonGraphicDisabled").gameObject.activeSelf);
        Click("UI/GameOver/VehicleSelection/Next");
        // Car 3 is sold through the store. Its price is a Unity TextMesh whose font texture must
        // use point filtering.
        Assert.Equal("$0.99", Find<TextMesh>("UI/GameOver/VehicleSelection/BuyInApp/Price").text);
        Assert.Equal(FilterMode.Point, Find<MeshRenderer>("UI/GameOver/VehicleSelection/BuyInApp/Price").sharedMaterial.mainTexture.filterMode);
        Click("UI/GameOver/VehicleSelection/BuyInApp");
        Assert.True(Said("[store] car_gold is not paid"));
        // A fourth Next wraps round to car 0. Browsing to an owned car selects it and changes the
        // player's sprite.
        Click("UI/GameOver/VehicleSelection/Next");
        Assert.Equal(0, Find<Garage>("Garage").SelectedCar);
        Assert.Equal("car_player_1", Find<tk2dSprite>("Player").CurrentSprite.name);
    }

    [Fact]
    public void Job10_UnfoldAndFoldTheMainMenuPanel()
    {
        Load();
        var panel = Root.transform.Find("UI/Main/FoldedButtons");
        Click("UI/Main/FoldedButtons/Unfold");
        Wait(1);
        // Unfolded, the panel rises to y 15.125; once RemoveAds is owned it rises only to 11.375,
        // which is 3.75 less.
        Assert.Equal(15.125f, panel.position.y, 3);
        Click("UI/Main/FoldedButtons/Fold");
        Wait(1);
        Assert.Equal(0, panel.position.y, 3);

        UM_InAppPurchaseManager.instance.MarkPurchased("RemoveAds");
        Click("UI/Main/FoldedButtons/Unfold");
        Wait(1);
        Assert.Equal(11.375f, panel.position.y, 3);
    }

    [Fact]
    public void Job11_LeaderboardsAndAchievementsOpen()
    {
        Load();
        Click("UI/Main/FoldedButtons/Unfold");
        Wait(1);
        Click("UI/Main/FoldedButtons/Leaderboards");
        Click("UI/Main/FoldedButtons/Achievements");
        Assert.True(Said("[game services] shows the leaderboard Score"));
        Assert.True(Said("[game services] shows the achievements"));
    }

    [Fact]
    public void Job12_RemoveAdsAndRestoreGoThroughTheStore()
    {
        Load();
        Click("UI/Main/FoldedButtons/Unfold");
        Wait(1);
        Click("UI/Main/FoldedButtons/RemoveAds");
        // The unpaid purchase is written to the console and is also queued as an analytics failure
        // event.
        Assert.True(Said("[store] RemoveAds is not paid"));
        Assert.True(Tracked("InApp:RemoveAds:Fail"));
        Click("UI/Main/FoldedButtons/RestorePurchases");
        Wait(1);
        // After Restore finds nothing, the Unfold button is active again and RemoveAds stays
        // unowned.
        Assert.True(Root.transform.Find("UI/Main/FoldedButtons/Unfold").gameObject.activeSelf);
        Assert.False(UM_InAppPurchaseManager.instance.IsProductPurchased("RemoveAds"));
    }

    [Fact]
    public void Job13_RateTheGameByButtonAndAfterSixMinutes()
    {
        Load();
        Click("UI/Main/FoldedButtons/Unfold");
        Wait(1);
        Click("UI/Main/FoldedButtons/RateMe");
        // REMIND keeps the prompt enabled for later.
        MobileNativeRateUs.Open.Answer(MNDialogResult.REMIND);
        Assert.True(Game.Data.RateMeEnabled);

        // 360 seconds is 21,600 frames. The console is cleared afterwards so Said sees only what
        // the next race start prints.
        Wait(360);
        Output.GetStringBuilder().Clear();
        // After six minutes, a race start opens the rate dialog by itself.
        Click("UI/Main/Play");
        Wait(1);
        Assert.True(Said("[dialog] Like this game?"));
        MobileNativeRateUs.Open.Answer(MNDialogResult.DECLINED);
        // DECLINED turns the prompt off in PlayerPrefs, where a new Data reads it back, and tracks
        // RateMe:Declined.
        Assert.False(new Data().RateMeEnabled);
        Assert.True(Tracked("RateMe:Declined"));
    }

    [Fact]
    public void Job14_CreditsAndTheirLinks()
    {
        Load();
        Click("UI/Main/FoldedButtons/Unfold");
        Wait(1);
        Click("UI/Main/FoldedButtons/Titles");
        Wait(1);
        Assert.Equal(0, Root.transform.Find("UI/Titles").position.y);
        Click("UI/Titles/Track");
        Click("UI/Titles/Author");
        Click("UI/Titles/License");
        // The trailing newline checks that the link ends there with nothing appended.
        Assert.True(Said("[browser] opens http://freemusicarchive.org/music/RoccoW/\n"));
        Assert.True(Said("[browser] opens http://creativecommons.org/licenses/by-sa/4.0/"));
        Click("UI/Titles/Back");
        Wait(1);
        // Back moves the credits below the screen to y -50 and brings the main menu back to 0.
        Assert.Equal(-50, Root.transform.Find("UI/Titles").position.y);
        Assert.Equal(0, Root.transform.Find("UI/Main").position.y);
    }

    [Fact]
    public void Job15_ShareTheResult()
    {
        Load();
        Race();
        Crash();
        Click("UI/GameOver/Twitter");
        Click("UI/GameOver/Facebook");
        Click("UI/GameOver/Share");
        // The first share's message names a 640x1136 image; each share target writes its own
        // console line.
        Assert.True(Said("[share] to Twitter: My #RoadCrashRacing result with a 640x1136 image"));
        Assert.True(Said("[share] to Facebook: My #RoadCrashRacing result"));
        Assert.True(Said("[share] to the share sheet (Share result): My #RoadCrashRacing result"));
    }

    [Fact]
    public void Job16_AnInterstitialAtARaceStartAfterNinetySeconds()
    {
        Load();
        Race();
        Crash();
        // The first race start comes before ninety seconds have passed and is only the first
        // start, so no ad shows yet.
        Assert.False(Said("[ad]"));
        // Ninety more seconds pass, so the next race start from Replay shows an interstitial.
        Wait(90);
        Race("UI/GameOver/VehicleSelection/Replay");
        Assert.True(Said("[ad] AdBuddiz shows an interstitial"));
    }

    [Fact]
    public void Job17_MusicStopsOnPauseAndResumesWhereItStopped()
    {
        Load();
        Assert.True(Audio.isPlaying);
        Race();
        Wait(2);
        // The music position is taken while it plays. After a one-second pause, resuming must
        // continue within 0.1 s of that position, not from the start.
        float stoppedAt = Audio.time;
        Click("UI/Game/PauseButton");
        Assert.False(Audio.isPlaying);
        Wait(1);
        Click("UI/Game/Pause/Resume");
        Assert.True(Audio.isPlaying);
        Assert.InRange(Audio.time, stoppedAt, stoppedAt + 0.1f);
    }

    [Fact]
    public void Job18_AnalyticsOfButtonsRacesAndTheSession()
    {
        Load();
        Race();
        Crash();
        // Quitting sends the session summary. With one crash its Deathes value is 1, and the race
        // score hit matches the final Score.
        EngineHost.SendQuit();
        // The install source, the Play button and the chosen car are each tracked as analytics
        // events.
        Assert.True(Tracked("Source:NoneStore"));
        Assert.True(Tracked("Button:Play"));
        Assert.True(Tracked("Race:Car:car_player_1"));
        Assert.Contains(GoogleAnalytics.Client.Hits, h => h.Category == "Race" && h.Action == "Score" && h.Value == Game.Score);
        Assert.Contains(GoogleAnalytics.Client.Hits, h => h.Category == "Session" && h.Action == "Deathes" && h.Value == 1);
    }

    [Fact]
    public void Job19_TheGiftizButtonFollowsTheServiceState()
    {
        Load();
        var sprite = Find<tk2dSprite>("UI/Main/Giftiz/Sprite");
        GiftizBinding.giftizButtonState = GiftizBinding.GiftizButtonState.HIDE;
        // 0.1 s (six frames) is enough for the button to pick up the new state.
        Wait(0.1f);
        Assert.False(sprite.gameObject.activeSelf);
        Click("UI/Main/Giftiz");
        // While the button is hidden, a click opens nothing.
        Assert.False(Said("[giftiz]"));

        GiftizBinding.giftizButtonState = GiftizBinding.GiftizButtonState.WARNING;
        Wait(0.1f);
        Assert.Equal("giftiz_warning", sprite.CurrentSprite.name);
        Click("UI/Main/Giftiz");
        Assert.True(Said("[giftiz] opens"));
        // Opening the service resets the button to its naked sprite.
        Assert.Equal("giftiz_naked", sprite.CurrentSprite.name);
    }

    [Fact]
    public void Job20_NewUserQueuesOnlyTheFieldsGiven()
    {
        Start();
        // The second call, with Unknown gender and no year, queues nothing, so exactly one item
        // exists.
        new GA_User().NewUser(GA_User.Gender.Female, 1990, null);
        new GA_User().NewUser(GA_User.Gender.Unknown, null, null);

        var item = Assert.Single(GA_Queue.Items);
        Assert.Equal(GA_Submit.CategoryType.GA_User, item.Type);
        // Only the two given fields are sent: the gender as the char 'F' and the birth year as the
        // string "1990".
        Assert.Equal(2, item.Parameters.Count);
        Assert.Equal('F', item.Parameters[GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender]]);
        Assert.Equal("1990", item.Parameters[GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year]]);
    }

    [Fact]
    public void Job21_Md5OfAString()
    {
        // The empty input checks that zero-length input still yields a full 32-character hex
        // digest.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));
    }
}
