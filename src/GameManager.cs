/*
 * Runs the game loop and ties the scene's parts together. Awake finds the generators, road,
 * player, garage and audio, and subscribes IncrementScore to passed obstacles and Fail to the
 * player's fail event. It also creates the Data store and the ad manager. Play resets a run but
 * leaves the player disabled and the generators off until EnablePlayer and TutorialEnded switch
 * them on. Fail records the run into Data, updates the best score and reports the race.
 */
using UnityEngine;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    private Player _player;
    private ObstacleGenerator _obstacleGenerator;
    private ScrollingRoad _scrollingRoad;
    private CoinGenerator _coinGenerator;

    public bool IsPlaying { get; private set; }
    /// <summary>
    /// Events start with an empty handler so they can be raised with no subscribers.
    /// </summary>
    public event System.Action OnFail = () => { };

    public Data Data;

    public RateMeManager RateMeManager;

    private Garage _garage;

    private GameAdManager _adManager;
    private int _score;

    public int Score
    {
        get { return _score; }
        set
        {
            _score = value;
            OnScoreChange();
        }
    }

    public event System.Action OnScoreChange = () => { };

	private int _coins;

	public int Coins
	{
		get { return _coins; }
		set
		{
			_coins = value;
			OnCoinsChange();
		}
	}

	public event System.Action OnCoinsChange = () => { };

	private AudioManager _audioManager;

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			// Pausing saves the same way quitting does; on resume, Data.Reset clears the session
			// counters and restarts timing so paused time is not counted.
			OnApplicationQuit();
		}
		else
		{
			Data.Reset();
		}
	}

	public void Pause(bool isPaused)
	{
		_player.enabled = !isPaused;
		Time.timeScale = isPaused ? 0 : 1;
	}

	void OnApplicationQuit()
	{
		Data.SaveAll();
	}

	private void Awake()
	{
        GoogleAnalytics.StartTracking();
        UM_GameServiceManager.instance.Connect();  


		UM_InAppPurchaseManager.instance.Init ();

		DOTween.Init();
		Application.targetFrameRate = 75;
		RateMeManager = GameObject.FindObjectOfType<RateMeManager>();
		_audioManager = GameObject.FindObjectOfType<AudioManager>();
		_garage = GameObject.FindObjectOfType<Garage>();
		_obstacleGenerator = GameObject.FindObjectOfType<ObstacleGenerator>();
		_obstacleGenerator.OnObstaclePassed += IncrementScore;
		_scrollingRoad = GameObject.FindObjectOfType<ScrollingRoad>();
		_coinGenerator = GameObject.FindObjectOfType<CoinGenerator>();
		_player = GameObject.FindObjectOfType<Player>();
		_player.OnFail += Fail;
		_player.gameObject.SetActive(false);
		// Data is built in Awake because Garage.Start reads Data.SelectedCar, and Start runs after
		// the scene's Awake calls.
		Data = new Data();
        SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();

        _adManager = new GameAdManager();
        IsPlaying = false;
	}

	private void Start()
	{
        AnalyticsManager.TrackSource();
	}

    public void Play()
    {
        _obstacleGenerator.Clear();
        _obstacleGenerator.gameObject.SetActive(false);

        _player.gameObject.SetActive(true);
        _player.Reset();
        _player.enabled = false;

        _scrollingRoad.Reset();
	    _coinGenerator.gameObject.SetActive(false);
        Score = 0;
		// This sets the field directly, so OnCoinsChange is not raised for the reset, unlike Score
		// above.
		_coins = 0;
        if (RateMeManager.IsTimeToShow)
        {
            RateMeManager.ShowRateMe();
        }
        else
        {
            _adManager.ShowInterstitial();
        }
    }

    private float _time;

	public void EnablePlayer()
	{
        _player.enabled = true;
	}

    public void TutorialEnded()
    {
        IsPlaying = true;
        _coinGenerator.gameObject.SetActive(true);

		_obstacleGenerator.Clear();
		_obstacleGenerator.gameObject.SetActive(true);

		// Holds the race start here; Fail turns it into a duration, e.g. start 100 and fail at 160
		// give 60 s.
		_time = Time.realtimeSinceStartup;
    }

    public void Exit()
    {

    }

    public void Fail()
    {
        IsPlaying = false;
        _player.gameObject.SetActive(false);
        Data.UpdateDeathes();
        Data.UpdateScore(_score);
        Data.UpdateCoins(_coins);

        if(_score >= 50)
        {
            GiftizBinding.missionComplete();
        }

        // Handlers run before BestScore is updated, so they still see the previous best.
        OnFail();
        if (_score > Data.BestScore)
        {
            Data.BestScore = _score;
        }

		_time = Time.realtimeSinceStartup - _time;
		AnalyticsManager.TrackRace(_score, _coins, _time, _garage.PlayerCars[_garage.SelectedCar].SpriteName);
    }

    public void IncrementScore()
    {
        if (!_player.enabled || !_player.gameObject.activeInHierarchy)
            return;

        _audioManager.PlayCount();
        Score++;
    }
}
