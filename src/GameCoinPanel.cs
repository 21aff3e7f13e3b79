/*
 * Slides the coin panel in with the new count whenever coins change, and slides it back after 1.5
 * s with no further changes.
 */
using UnityEngine;
using DG.Tweening;

public class GameCoinPanel : MonoBehaviour {
	private GameManager _gameManager;
	private tk2dTextMesh _coinsText;
	private Tweener _tweener;
	private float _time;

	void Awake()
	{
		_gameManager = GameObject.FindObjectOfType<GameManager>();
		_gameManager.OnCoinsChange += OnCoinsChange;
		_coinsText = transform.GetComponentInChildren<tk2dTextMesh>();
		// Auto-kill is off so the same tween can be played forward and backward repeatedly.
		_tweener = transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false);
	}

	void OnCoinsChange()
	{
		_coinsText.text = _gameManager.Coins.ToString();
		_tweener.PlayForward();
		_time = 2 - 0.5f;
	}

	void Update()
	{
		_time -= Time.deltaTime;
		if (_time <= 0)
		{
			_tweener.PlayBackwards();
			// MaxValue disarms the timer until the next coin change; because _time starts at 0,
			// the first Update plays the tween backwards once.
			_time = float.MaxValue;
		}
	}
}
