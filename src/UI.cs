/*
 * Drives the game's menus from one MonoBehaviour. Awake finds each child menu, button, text and
 * splash sprite by path and subscribes to events from GameManager and Garage. Screen changes are
 * built as DOTween sequences: a splash sprite fades to full alpha, menus move on screen (y 0) or
 * off screen (y -50), and the splash fades out again. Calls that change game state run in tween
 * callbacks, so they happen while the screen is covered. Click handlers log each button to
 * analytics and then call the game-service, purchase, rate and share helpers. On a fail it fills
 * the scoreboard, picks a cup from the score, and shows the game-over menu after a white flash.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class UI : MonoBehaviour
{
  /// <summary>
  /// Length in seconds of every alpha fade. A black-splash transition therefore takes at least
  /// twice this, plus the time of any menu moves between the two fades.
  /// </summary>
  private const float SplashTime = 0.25f;

  private GameObject _mainMenu;
  private GameObject _gameOverMenu;
  private GameObject _gameMenu;
  private GameObject _titlesMenu;
  private tk2dUIItem _pauseButton;
  private GameObject _pauseMenu;

  private Transform _foldedButtons;
  private tk2dUIItem _foldButton;
  private tk2dUIItem _unfoldButton;

  private tk2dUIItem _tutorialButton;

  private tk2dSprite _cup;
  private tk2dTextMesh _gameOverScoreText;
  private tk2dTextMesh _gameOverScoreRecordText;
  private tk2dTextMesh _gameOverScore;
  private tk2dTextMesh _gameOverBestScore;
  private tk2dTextMesh _gameOverCoins;
  private tk2dTextMesh _gameOverTotalCoins;
  private tk2dTextMesh _gameScore;

  private tk2dSprite _whiteSplash;
  private tk2dSprite _blackSplash;

  private GameManager _gameManager;
  private AudioManager _audioManager;
  private Garage _garage;

  private Animator _gameOverAnimator;
  /// <summary>
  /// Hash of the "show" animator trigger. It is computed once in Awake and fired in Fail.
  /// </summary>
  private int showID;

  /// <summary>
  /// Paths are relative to this object. If a child is missing, Find returns null and the chained
  /// .gameObject or GetComponent call throws. The managers must already be in the scene, because
  /// FindObjectOfType returns null and the += subscriptions would then throw.
  /// </summary>
  private void Awake()
  {
    showID = Animator.StringToHash("show");

    _mainMenu = transform.Find("Main").gameObject;
    _gameOverMenu = transform.Find("GameOver").gameObject;
    _gameMenu = transform.Find("Game").gameObject;
    _titlesMenu = transform.Find("Titles").gameObject;

    _foldedButtons = transform.Find("Main/FoldedButtons");
    _foldButton = transform.Find("Main/FoldedButtons/Fold").GetComponent<tk2dUIItem>();
    // The panel starts folded, so only Unfold is visible until it is opened.
    _foldButton.gameObject.SetActive(false);
    _unfoldButton = transform.Find("Main/FoldedButtons/Unfold").GetComponent<tk2dUIItem>();

    _tutorialButton = transform.Find("Game/Tutorial").GetComponent<tk2dUIItem>();
    _pauseButton = transform.Find("Game/PauseButton").GetComponent<tk2dUIItem>();
    _pauseMenu = transform.Find("Game/Pause").gameObject;

    _cup = transform.Find("GameOver/ScoreBoard/Cup").GetComponent<tk2dSprite>();
    _gameOverScoreText = transform.Find("GameOver/ScoreBoard/ScoreText").GetComponent<tk2dTextMesh>();
    _gameOverScoreRecordText = transform.Find("GameOver/ScoreBoard/ScoreRecordText").GetComponent<tk2dTextMesh>();
    _gameOverScore = transform.Find("GameOver/ScoreBoard/Score").GetComponent<tk2dTextMesh>();
    _gameOverBestScore = transform.Find("GameOver/ScoreBoard/Best").GetComponent<tk2dTextMesh>();
    _gameOverCoins = transform.Find("GameOver/ScoreBoard/Coins").GetComponent<tk2dTextMesh>();
    _gameOverTotalCoins = transform.Find("GameOver/CoinsAnchor/CoinPanel/Coins").GetComponent<tk2dTextMesh>();
    _gameScore = transform.Find("Game/Score").GetComponent<tk2dTextMesh>();

    _whiteSplash = transform.Find("WhiteSplash").GetComponent<tk2dSprite>();
    _blackSplash = transform.Find("BlackSplash").GetComponent<tk2dSprite>();

    _gameManager = FindObjectOfType<GameManager>();
    _gameManager.OnFail += Fail;
    _gameManager.OnScoreChange += UpdateScore;

    _audioManager = FindObjectOfType<AudioManager>();
    _garage = FindObjectOfType<Garage>();
    // After a purchase this re-reads TotalCoins into the game-over coin label, so the shown total
    // stays current.
    _garage.CarBought += () => _gameOverTotalCoins.text = _gameManager.Data.TotalCoins.ToString();

    _gameOverAnimator = _gameOverMenu.GetComponent<Animator>();

    // Starts inactive. Fail's completion callback activates it.
    _gameOverMenu.SetActive(false);
  }

  private void Start()
  {
    // Brings the main menu into place almost instantly, then fades the black splash out over
    // SplashTime.
    DOTween.Sequence()
      .Append(ShowMenu(_mainMenu, 0.01f))
      .Append(HideSplash(_blackSplash));
  }

  /// <summary>
  /// Going to the background routes through Pause. On resume, music restarts only when no game is
  /// running. During a game it stays off until UnpauseClick.
  /// </summary>
  private void OnApplicationPause(bool pauseStatus)
  {
    if (pauseStatus)
    {
      Pause();
    }
    else
    {
      if (!_gameManager.IsPlaying)
      {
        _audioManager.PlayMusic();
      }
    }
  }

  public void PauseClick()
  {
    AnalyticsManager.TrackButton("Pause");
    Pause();
  }

  /// <summary>
  /// Music stops in every case. The pause menu opens only during a game, and the pause button is
  /// hidden so it can't be pressed twice.
  /// </summary>
  private void Pause()
  {
    _audioManager.StopMusic();

    if (!_gameManager.IsPlaying)
    {
      return;
    }

    _gameManager.Pause(true);    
    _pauseMenu.SetActive(true);
    _pauseButton.gameObject.SetActive(false);    
  }

  /// <summary>
  /// Music resumes even outside a game. Only a running game is unpaused and gets its pause button
  /// back.
  /// </summary>
  public void UnpauseClick()
  {
    _audioManager.PlayMusic();

    if (!_gameManager.IsPlaying)
    {
      return;
    }

    _gameManager.Pause(false);
    _pauseMenu.SetActive(false);
    _pauseButton.gameObject.SetActive(true);
  }

  public void LeaderboardsClick()
  {
    AnalyticsManager.TrackButton("Leaderboards");

    // The board is shown only if the state reads CONNECTED right after Connect. Otherwise this
    // click only starts the connection and nothing is displayed.
    if (UM_GameServiceManager.instance.ConnectionSate != UM_ConnectionState.CONNECTED)
    {
      UM_GameServiceManager.instance.Connect();
    }

    if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
    {
      UM_GameServiceManager.instance.ShowLeaderBoardUI("Score");
    }
  }

  public void TwitterShareClick()
  {
    AnalyticsManager.TrackButton("Twitter");
    // The coroutine waits for the end of the frame before capturing the screen.
    StartCoroutine(TwitterShare());
  }

  public void FacebookShareClick()
  {
    AnalyticsManager.TrackButton("Facebook");
    StartCoroutine(FacebookShare());
  }

  public void ShareClick()
  {
    AnalyticsManager.TrackButton("Share");
    StartCoroutine(Share());
  }

  /// <summary>
  /// Unfold stays disabled until the 0.5 s slide to y 0 completes. It can't start the opposite
  /// tween while the panel is still moving.
  /// </summary>
  public void FoldClick()
  {
    _foldButton.gameObject.SetActive(false);
    _unfoldButton.gameObject.SetActive(true);
    _unfoldButton.enabled = false;

    _foldedButtons.DOMoveY(0f, 0.5f)
      .SetEase(Ease.InOutCubic)
      .OnComplete(() => _unfoldButton.enabled = true);
  }

  public void UnfoldClick()
  {
    AnalyticsManager.TrackButton("Unfold");

    _foldButton.gameObject.SetActive(true);
    _unfoldButton.gameObject.SetActive(false);
    _foldButton.enabled = false;

    // The open height depends on past purchases: 15.125 by default, 11.375 once
    // HelperFunctions.IsAnythingBought returns true.
    float y = 15.125f;
    if (HelperFunctions.IsAnythingBought())
    {
      y = 11.375f;
    }

    _foldedButtons.DOMoveY(y, 0.5f)
      .SetEase(Ease.InOutCubic)
      .OnComplete(() => _foldButton.enabled = true);
  }

  public void RestorePurchasesClick()
  {
    AnalyticsManager.TrackButton("RestorePurchases");

    // Same check, init, check pattern as the game-service buttons. The panel folds whether or not
    // a restore was started.
    if (!UM_InAppPurchaseManager.instance.IsPurchasingAvailable)
    {
      UM_InAppPurchaseManager.instance.Init();
    }

    if (UM_InAppPurchaseManager.instance.IsPurchasingAvailable)
    {
      UM_InAppPurchaseManager.instance.RestorePurchases();
    }

    FoldClick();
  }

  public void RemoveAdsClick()
  {
    AnalyticsManager.TrackButton("RemoveAds");

    // Both handlers are removed when the flow ends, so one click leaves no handler behind.
    UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnect;
    UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += RemoveAdsFinished;

    // If billing is not ready, Init is called and the purchase starts later from OnBillingConnect.
    // Otherwise it starts immediately.
    if (!UM_InAppPurchaseManager.instance.IsPurchasingAvailable)
    {
      UM_InAppPurchaseManager.instance.Init();
    }
    else
    {
      UM_InAppPurchaseManager.instance.Purchase("RemoveAds");
    }
  }

  /// <summary>
  /// Unsubscribes itself first so it runs once per click. On failure no purchase will begin, so the
  /// purchase-finished handler is dropped too and the preloader hidden.
  /// </summary>
  private void OnBillingConnect(UM_BillingConnectionResult result)
  {
    UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnect;

    if (!result.isSuccess)
    {
      UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= RemoveAdsFinished;
      MNP.HidePreloader();
    }
    else
    {
      UM_InAppPurchaseManager.instance.Purchase("RemoveAds");
    }
  }

  /// <summary>
  /// Removes both handlers. On the already-connected path the connect handler was never called, and
  /// removing it here keeps a later connect event from buying again. A success also folds the
  /// panel.
  /// </summary>
  private void RemoveAdsFinished(UM_PurchaseResult result)
  {
    UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnect;
    UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= RemoveAdsFinished;

    if (result.isSuccess)
    {
      AnalyticsManager.TrackInApp(result.product.id, "Success");

      FoldClick();
    }
    else
    {
      AnalyticsManager.TrackInApp(result.product.id, "Fail");
    }

    MNP.HidePreloader();
  }

  public void AchievementsClick()
  {
    AnalyticsManager.TrackButton("Achievements");

    if (UM_GameServiceManager.instance.ConnectionSate != UM_ConnectionState.CONNECTED)
    {
      UM_GameServiceManager.instance.Connect();
    }

    if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
    {
      UM_GameServiceManager.instance.ShowAchievementsUI();
    }
  }

  public void RateMeClick()
  {
    AnalyticsManager.TrackButton("RateMe");

    _gameManager.RateMeManager.ShowRateMe();
  }

  public void TitlesClick()
  {
    AnalyticsManager.TrackButton("Titles");

    // Order matters. The screen goes black, the main menu leaves, titles arrive, then the screen
    // clears, so the menu moves are never seen.
    DOTween.Sequence()
      .Append(ShowSplash(_blackSplash))
      .Append(HideMenu(_mainMenu, 0.01f))
      .Append(ShowMenu(_titlesMenu, 0.01f))
      .Append(HideSplash(_blackSplash));
  }

  public void TitlesBackClick()
  {
    // The reverse of TitlesClick: the main menu returns while the screen is black, then titles
    // leave.
    DOTween.Sequence()
      .Append(ShowSplash(_blackSplash))
      .Append(ShowMenu(_mainMenu, 0.01f))
      .Append(HideMenu(_titlesMenu, 0.01f))
      .Append(HideSplash(_blackSplash));
  }

  public void PlayClick()
  {
    AnalyticsManager.TrackButton("Play");

    Play();
  }

  public void Play()
  {
    // GameManager.Play runs in the first fade's callback, when the screen is fully black and
    // before the main menu moves away. The tutorial button appears only after the screen clears.
    DOTween.Sequence()
      .Append(ShowSplash(_blackSplash)
        .OnComplete(() =>
        {
          _gameManager.Play();
        }))
      .Append(HideMenu(_mainMenu, 0.01f))
      .Append(HideSplash(_blackSplash)
        .OnComplete(() =>
        {
          ShowTutorialButton();
        }));
  }

  public void ReplayClick()
  {
    AnalyticsManager.TrackButton("Replay");

    // The game restarts and the game-over menu is deactivated while the screen is black. The main
    // menu is not touched.
    DOTween.Sequence()
      .Append(ShowSplash(_blackSplash)
        .OnComplete(() =>
        {
          _gameManager.Play();
          _gameOverMenu.SetActive(false);
        }))
      .Append(HideSplash(_blackSplash)
        .OnComplete(() =>
        {
          ShowTutorialButton();
        }));
  }

  public void ExitClick()
  {
    AnalyticsManager.TrackButton("Back");

    DOTween.Sequence()
      .Append(ShowSplash(_blackSplash)
         .OnComplete(() =>
         {
           _gameOverMenu.SetActive(false);
         }))
      .Append(ShowMenu(_mainMenu, 0.01f))
      .Append(HideSplash(_blackSplash));

    // Runs at once, not in a callback. The game exits before the black splash has covered the
    // screen.
    _gameManager.Exit();
  }

  /// <summary>
  /// Reverses what Fail hid: the score label and pause button fade back in and the pause button is
  /// re-enabled. Then the tutorial button goes away and GameManager is told the tutorial ended.
  /// </summary>
  public void TutorialClick()
  {
    DOTween.ToAlpha(() => _gameScore.color, x => _gameScore.color = x, 1f, SplashTime)
      .SetEase(Ease.Linear);
    TweenAlphaRecursive(_pauseButton.transform, 1f);
    _pauseButton.enabled = true;

    HideTutorialButton();

    _gameManager.TutorialEnded();
  }

  /// <summary>
  /// All four labels are filled before the best-score comparison. When Score exceeds the BestScore
  /// read here, the best label is overwritten with the new score and the record heading replaces
  /// the plain one.
  /// </summary>
  public void Fail()
  {
    _gameOverScore.text = _gameManager.Score.ToString();
    _gameOverBestScore.text = _gameManager.Data.BestScore.ToString();
    _gameOverCoins.text = _gameManager.Coins.ToString();
    _gameOverTotalCoins.text = _gameManager.Data.TotalCoins.ToString();

    // Beginner is requested on every fail while connected.
    if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
    {
      UM_GameServiceManager.instance.UnlockAchievement("Beginner");
    }

    if (_gameManager.Score > _gameManager.Data.BestScore)
    {
      _gameOverBestScore.text = _gameOverScore.text;
      _gameOverScoreText.gameObject.SetActive(false);
      _gameOverScoreRecordText.gameObject.SetActive(true);
    }
    else
    {
      _gameOverScoreText.gameObject.SetActive(true);
      _gameOverScoreRecordText.gameObject.SetActive(false);
    }

    _cup.gameObject.SetActive(true);
    // Tiers use strict comparisons. For example 301 gives gold, 300 and 151 give silver, 150 and
    // 81 give bronze, and 80 or less hides the cup. Each tier unlocks only its own achievement,
    // and only while connected.
    if (_gameManager.Score > 300)
    {
      _cup.SetSprite("icon_gold");

      if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
      {
        UM_GameServiceManager.instance.UnlockAchievement("Gold");
      }
    }
    else if (_gameManager.Score > 150)
    {
      _cup.SetSprite("icon_silver");

      if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
      {
        UM_GameServiceManager.instance.UnlockAchievement("Silver");
      }
    }
    else if (_gameManager.Score > 80)
    {
      _cup.SetSprite("icon_bronze");

      if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
      {
        UM_GameServiceManager.instance.UnlockAchievement("Bronze");
      }
    }
    else
    {
      _cup.gameObject.SetActive(false);
    }

    // Hides the in-game score and pause button over SplashTime and disables the pause button so it
    // can't be pressed on the game-over screen.
    DOTween.ToAlpha(() => _gameScore.color, x => _gameScore.color = x, 0f, SplashTime)
      .SetEase(Ease.Linear);
    TweenAlphaRecursive(_pauseButton.transform, 0f);
    _pauseButton.enabled = false;

    // The callback is on the whole sequence, so the game-over menu appears after both fades, 2 ×
    // 0.25 = 0.5 s. The cup sound follows 0.3 s after that.
    DOTween.Sequence()
      .Append(ShowSplash(_whiteSplash))
      .Append(HideSplash(_whiteSplash))
      .OnComplete(() =>
      {
        _gameOverMenu.SetActive(true);
        _gameOverAnimator.SetTrigger(showID);
        Invoke("PlayCupSound", 0.3f);
      });


    // The score is submitted only if connected at this moment. It is not kept for later.
    if (UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
    {
      UM_GameServiceManager.instance.SubmitScore("Score", _gameManager.Score);
    }
  }

  /// <summary>
  /// Invoked by name from Fail. It plays only when the cup is active, which means a score above 80.
  /// </summary>
  private void PlayCupSound()
  {
    if (_cup.gameObject.activeInHierarchy)
    {
      _audioManager.PlayCup();
    }
  }

  public void UpdateScore()
  {
    _gameScore.text = _gameManager.Score.ToString();
  }

  /// <summary>
  /// Fades from the current alpha to opaque. The Tweener is returned so callers can append it to
  /// sequences and attach callbacks.
  /// </summary>
  private Tweener ShowSplash(tk2dSprite splash)
  {
    return DOTween.ToAlpha(() => splash.color, x => splash.color = x, 1f, SplashTime)
      .SetEase(Ease.Linear);
  }

  private Tweener HideSplash(tk2dSprite splash)
  {
    return DOTween.ToAlpha(() => splash.color, x => splash.color = x, 0f, SplashTime)
      .SetEase(Ease.Linear);
  }

  /// <summary>
  /// Buttons are disabled when this method is called, while the sequence is being built, not when
  /// the move step plays.
  /// </summary>
  private Tweener HideMenu(GameObject menu, float time = 0.01f)
  {
    SetButtonsState(menu, false);
    return menu.transform.DOMoveY(-50f, time)
      .SetEase(Ease.InBack);
  }

  /// <summary>
  /// Buttons are enabled at call time, so a shown menu's buttons work even before the covering
  /// splash fades out.
  /// </summary>
  private Tweener ShowMenu(GameObject menu, float time = 0.01f)
  {
    SetButtonsState(menu, true);
    return menu.transform.DOMoveY(0f, time)
      .SetEase(Ease.OutBack);
  }

  /// <summary>
  /// Also enables the player, so control starts only once the tutorial button begins to appear.
  /// </summary>
  private void ShowTutorialButton()
  {
    TweenAlphaRecursive(_tutorialButton.transform, 1f);
    _tutorialButton.enabled = true;

    _gameManager.EnablePlayer();
  }

  private void HideTutorialButton()
  {
    TweenAlphaRecursive(_tutorialButton.transform, 0f);
    _tutorialButton.enabled = false;
  }

  /// <summary>
  /// Walks the transform and all its descendants depth-first. It starts a separate, unsequenced
  /// fade on every tk2dSprite it finds, and all fades run at once.
  /// </summary>
  public void TweenAlphaRecursive(Transform tr, float alpha)
  {
    tk2dSprite sprite = tr.GetComponent<tk2dSprite>();
    if (sprite != null)
    {
      DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, alpha, SplashTime)
        .SetEase(Ease.Linear);
    }

    foreach (Transform child in tr)
    {
      TweenAlphaRecursive(child, alpha);
    }
  }

  private void SetButtonsState(GameObject root, bool enabled)
  {
    // The true argument includes inactive children, so hidden buttons are toggled as well.
    tk2dUIItem[] buttons = root.transform.GetComponentsInChildren<tk2dUIItem>(true);
    foreach (tk2dUIItem button in buttons)
    {
      button.enabled = enabled;
    }
  }

  /// <summary>
  /// ReadPixels copies from the current render target. Callers wait for WaitForEndOfFrame first, so
  /// the finished frame is what gets captured. Apply uploads the copied pixels.
  /// </summary>
  private Texture2D GetShareImage()
  {
    var screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
    var screenshotRect = new Rect(0, 0, Screen.width, Screen.height);
    screenTexture.ReadPixels(screenshotRect, 0, 0, false);
    screenTexture.Apply();

    return screenTexture;
  }

  private IEnumerator TwitterShare()
  {
    yield return new WaitForEndOfFrame();
    UM_ShareUtility.TwitterShare("My #RoadCrashRacing result", GetShareImage());
  }

  public IEnumerator FacebookShare()
  {
    yield return new WaitForEndOfFrame();
    UM_ShareUtility.FacebookShare("My #RoadCrashRacing result", GetShareImage());
  }

  public IEnumerator Share()
  {
    yield return new WaitForEndOfFrame();
    UM_ShareUtility.ShareMedia("Share result", "My #RoadCrashRacing result", GetShareImage());
  }
}
