/*
 * Spawns coin patterns on evenly spaced lanes, moves active coins down at the road speed and
 * recycles them through a pool. _coins holds coins in play and _coinInstances holds inactive
 * spares. GetCoin pops a spare or instantiates a new coin, and DestroyCoin deactivates a coin and
 * returns it to the spares. Spawned coins stay inactive until they scroll below y 40, and each
 * frame a touched coin plays a sound and adds one to the game's coin count.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinGenerator : MonoBehaviour {
	private const float Step = 4;
	public Coin CoinPrefab;
	private AudioManager _audioManager;
	private GameManager _gameManager;
	private float LeftLineCenter;
	private List<Coin> _coinInstances = new List<Coin>();
	private List<Coin> _coins = new List<Coin>();
	private int _lineCount = 4;

	private void Awake()
	{
		_audioManager = GameObject.FindObjectOfType<AudioManager>();
		_gameManager = GameObject.FindObjectOfType<GameManager>();
		SetLineCount(4);
		FillPool();
	}

	void FillPool()
	{
		for (int i = 0; i < 10; i++)
		{
			SpawnCoin(0, -1000);
		}
		// Returns the ten pre-made coins to the spare list, deactivated.
		Clear();
	}

	private void SetLineCount(int lineCount)
	{
		_lineCount = lineCount;
		// For 4 lanes: -(4/2)*4 = -8, plus 2 for an even count gives -6, so the lanes sit at -6,
		// -2, 2 and 6.
		LeftLineCenter = -(_lineCount/2)*Step;

		if (_lineCount%2 == 0)
		{
			LeftLineCenter += (Step/2);
		}
	}

	public void Clear()
	{
		while (_coins.Count > 0)
		{
			DestroyCoin(_coins[0]);
		}
	}

	public void SpawnCoins(float yPos, float speed)
	{
		float time = yPos/speed;
		// yPos ends up scaled by -ScrollingRoad.Speed / speed, so speed must be non-zero.
		yPos = time*(-ScrollingRoad.Speed);
		int startPos = Random.Range(0, _lineCount);

		for (int i = 0; i < 10; i++)
		{
			// Coins rise in steps of 4 from yPos + 48 to yPos + 84, and the lane drifts by -1, 0
			// or +1 each step, clamped to valid lanes.
			SpawnCoin(LineToXPos(startPos), yPos + (6 + i/2f)*8);
			startPos += Random.Range(-1, 2);
			startPos = Mathf.Clamp(startPos, 0, _lineCount - 1);
		}
	}

	public void SpawnCoinsBlock(int line, float yPos, float speed)
	{
		float time = yPos/speed;
		yPos = time*(-ScrollingRoad.Speed);
		int coinsCount = Mathf.RoundToInt(Step/2)*2;

		for (int i = 1; i <= coinsCount; i++)
		{
			SpawnCoin(LineToXPos(line), yPos + i*Step);
		}
	}

	public void SpawnCoinsInterBlock(int start, int end, float yPos, float speed)
	{
		float time = yPos/speed;
		yPos = time*(-ScrollingRoad.Speed);
		int coinsCount = Mathf.RoundToInt(Step/2)*2;
		float startX = LineToXPos(start);
		float endX = LineToXPos(end);
		// With 4 coins, going from lane 0 to lane 2 on 4 lanes gives a shift of 2, so the coins
		// sit at x -4, -2, 0 and 2, and the last one lands on the end lane.
		float shift = (endX - startX)/coinsCount;

		for (int i = 1; i <= coinsCount; i++)
		{
			SpawnCoin(startX + i*shift, yPos + i*Step);
		}
	}

	void Update()
	{
		for (int i = 0; i < _coins.Count; i++)
		{
			_coins[i].Transform.position -= Vector3.up*Time.deltaTime*ScrollingRoad.Speed;

			if (_coins[i].Transform.position.y < 40)
			{
				_coins[i].gameObject.SetActive(true);
			}

			if (_coins[i].TouchedPlayer)
			{
				_audioManager.PlayCoin();
				DestroyCoin(_coins[i]);
				_gameManager.Coins++;
				// DestroyCoin removes the coin from _coins and shifts later entries down, so the
				// index steps back to visit the next coin.
				i--;
			}
			else if (_coins[i].Transform.position.y < -40)
			{
				DestroyCoin(_coins[i]);
				i--;
			}
		}
	}

	private float LineToXPos(int line)
	{
		return LeftLineCenter + line*Step;
	}

	private void SpawnCoin(float xPos, float yPos)
	{
		Coin coin = GetCoin();
		Vector3 position = new Vector3(xPos, yPos);
		coin.Transform.position = position;
		coin.Reset();
	}

	private Coin GetCoin()
	{
		Coin coin = null;

		if (_coinInstances.Count > 0)
		{
			coin = _coinInstances[_coinInstances.Count - 1];
			_coinInstances.RemoveAt(_coinInstances.Count - 1);
		}
		else
		{
			coin = Instantiate(CoinPrefab) as Coin;
			coin.Transform.parent = transform;
			coin.transform.localPosition = Vector3.zero;
		}
		_coins.Add(coin);

		return coin;
	}

	private void DestroyCoin(Coin coin)
	{
		coin.gameObject.SetActive(false);
		_coins.Remove(coin);
		_coinInstances.Add(coin);
	}
}
