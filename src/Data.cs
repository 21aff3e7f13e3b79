/*
 * Holds the player's persistent progress and play statistics in PlayerPrefs. The constructor loads
 * each stored value, with a default when the key is missing, then starts a fresh session. Coins,
 * best score, selected car, rate-me and owned cars are written and saved as soon as they are set.
 * Summary score and deaths accumulate in memory and are written only by SaveAll. Reset clears the
 * session counters and restarts time tracking.
 */
using UnityEngine;

public class Data
{
	private const string CarBoughtKey = "CarBought";
	private const string SelectedCarKey = "SelectedCar";
	private const string RateMeKey = "RateMe";
	private const string BestScoreKey = "BestScore";
	private const string TotalCoinsKey = "TotalCoins";
	private const string SummaryTimeKey = "SummaryTime";
	private const string SummaryScoreKey = "SummaryScore";
	private const string SummaryDeathesKey = "SummaryDeathes";
	private int _bestScore;
	private int _totalCoins;
	private int _selectedCar;
	private bool _rateMeEnabled;
	private float _sessionTime;
	private int _sessionScore;
	private int _sessionDeathes;
	private int _sessionCoins;
	private float _summaryTime;
	private int _summaryScore;
	private int _summaryDeathes;
	public float _startTime;

	public Data()
	{
		if (PlayerPrefs.HasKey(BestScoreKey))
		{
			_bestScore = PlayerPrefs.GetInt(BestScoreKey);
		}
		else
		{
			_bestScore = 0;
		}

		if (PlayerPrefs.HasKey(TotalCoinsKey))
		{
			_totalCoins = PlayerPrefs.GetInt(TotalCoinsKey);
		}
		else
		{
			_totalCoins = 0;
		}

		if (PlayerPrefs.HasKey(RateMeKey))
		{
			_rateMeEnabled = GetBool(RateMeKey);
		}
		else
		{
			// Rate-me is on until a value has been stored.
			_rateMeEnabled = true;
		}

		if (PlayerPrefs.HasKey(SelectedCarKey))
		{
			_selectedCar = PlayerPrefs.GetInt(SelectedCarKey);
		}
		else
		{
			_selectedCar = 0;
		}

		if (PlayerPrefs.HasKey(SummaryTimeKey))
		{
			_summaryTime = PlayerPrefs.GetFloat(SummaryTimeKey);
		}
		else
		{
			_summaryTime = 0;
		}

		if (PlayerPrefs.HasKey(SummaryScoreKey))
		{
			_summaryScore = PlayerPrefs.GetInt(SummaryScoreKey);
		}
		else
		{
			_summaryScore = 0;
		}

		if (PlayerPrefs.HasKey(SummaryDeathesKey))
		{
			_summaryDeathes = PlayerPrefs.GetInt(SummaryDeathesKey);
		}
		else
		{
			_summaryDeathes = 0;
		}

		Reset();
	}

	public void Reset()
	{
		_sessionTime = 0;
		_sessionScore = 0;
		_sessionDeathes = 0;
		_sessionCoins = 0;
		StartTimeTracking();
	}

	public int TotalCoins
	{
		get { return _totalCoins; }
		set
		{
			_totalCoins = value;
			PlayerPrefs.SetInt(TotalCoinsKey, _totalCoins);
			PlayerPrefs.Save();
		}
	}

	public int BestScore
	{
		get { return _bestScore; }
		set
		{
			_bestScore = value;
			PlayerPrefs.SetInt(BestScoreKey, _bestScore);
			PlayerPrefs.Save();
		}
	}

	public bool RateMeEnabled
	{
		get { return _rateMeEnabled; }
		set
		{
			// An unchanged value skips the write and the save.
			if (_rateMeEnabled == value) return;
			_rateMeEnabled = value;
			SetBool(RateMeKey, _rateMeEnabled);
			PlayerPrefs.Save();
		}
	}

	public int SelectedCar
	{
		get { return _selectedCar; }
		set
		{
			_selectedCar = value;
			PlayerPrefs.SetInt(SelectedCarKey, _selectedCar);
			PlayerPrefs.Save();
		}
	}

	public bool IsCarBought(int index)
	{
		// One key per car, such as CarBought2 for index 2; a missing key means not bought.
		string key = CarBoughtKey + index;
		if (PlayerPrefs.HasKey(key))
		{
			return GetBool(key);
		}
		return false;
	}

	public void SetCarBought(int index, bool bought)
	{
		string key = CarBoughtKey + index;
		SetBool(key, bought);
		PlayerPrefs.Save();
	}

	private bool GetBool(string key)
	{
		// Only a stored 1 reads as true, matching the 1 or 0 that SetBool writes.
		return PlayerPrefs.GetInt(key) == 1;
	}

	private void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public void UpdateCoins(int coins)
	{
		_sessionCoins += coins;
		// Goes through the property, so the new total is saved at once.
		TotalCoins += coins;
	}

	public void UpdateScore(int score)
	{
		_sessionScore += score;
		_summaryScore += score;
	}

    public void UpdateDeathes()
    {
        _sessionDeathes++;
        _summaryDeathes++;
        if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            // The progress reported is the lifetime death count capped at 100, and it is sent only
            // while connected to the game service.
            UM_GameServiceManager.instance.IncrementAchievement("Roadcrasher", Mathf.Min(_summaryDeathes, 100));
        }
    }

	public void StartTimeTracking()
	{
		_startTime = Time.realtimeSinceStartup;
	}

	public void SaveAll()
	{
		float time = Time.realtimeSinceStartup - _startTime;
		// Restarting the clock here means the next SaveAll adds only the time since this call, so
		// the same interval is never counted twice.
		StartTimeTracking();
		_sessionTime += time;
		_summaryTime += time;

		if (_sessionDeathes > 0)
		{
			// Session analytics are sent only if the session has at least one death.
			AnalyticsManager.TrackSession(_sessionScore, _sessionCoins, _sessionDeathes, _sessionTime);
		}

		PlayerPrefs.SetFloat(SummaryTimeKey, _summaryTime);
		PlayerPrefs.SetInt(SummaryScoreKey, _summaryScore);
		PlayerPrefs.SetInt(SummaryDeathesKey, _summaryDeathes);
		PlayerPrefs.Save();
	}
}
