/*
 * Decides when to offer a native rate-this-game dialog and records the answer. IsTimeToShow
 * becomes true once six minutes of real time have passed since Awake or the last ShowRateMe and
 * the saved RateMeEnabled flag still allows it; the dialog's result updates that flag and reports
 * to analytics.
 */
using UnityEngine;

public class RateMeManager : MonoBehaviour
{
    /// <summary>
    /// Six minutes in seconds; realtimeSinceStartup ignores Time.timeScale.
    /// </summary>
    private const float RateMeTimeout = 6 * 60;

    private float RateMeShowTime;

    private GameManager _gameManager;

    private MobileNativeRateUs _popUp;

    private void Awake()
    {
        _popUp = new MobileNativeRateUs("Like this game?", "Please rate to support future games!");
        _popUp.SetAndroidAppUrl("market://details?id=com.nordaria.roadcrash");
        _popUp.OnComplete += OnRatePopUpClose;

        _gameManager = FindObjectOfType<GameManager>();
        RateMeShowTime = Time.realtimeSinceStartup + RateMeTimeout;

    }

    public bool IsTimeToShow
    {
        get
        {
            return Time.realtimeSinceStartup > RateMeShowTime &&
                   _gameManager.Data.RateMeEnabled;
        }
    }

    public void ShowRateMe()
    {
        _popUp.Start();
        // Restarts the six-minute wait whatever the player answers.
        RateMeShowTime = Time.realtimeSinceStartup + RateMeTimeout;
    }

    private void OnRatePopUpClose(MNDialogResult result)
    {
        // Only Remind keeps the dialog enabled; results outside these three cases leave the flag
        // unchanged.
        switch (result)
        {
            case MNDialogResult.RATED: // dialog closed with positive button
                _gameManager.Data.RateMeEnabled = false;
                AnalyticsManager.TrackRateMe("Rated");
                break;
            case MNDialogResult.REMIND: // dialog closed with neutral button
                _gameManager.Data.RateMeEnabled = true;
                AnalyticsManager.TrackRateMe("Remind");
                break;
            case MNDialogResult.DECLINED: // dialog closed with negative button
                _gameManager.Data.RateMeEnabled = false;
                AnalyticsManager.TrackRateMe("Declined");
                break;
        }
    }
}
