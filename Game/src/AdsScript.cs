/*
 * Shows Unity Ads and runs a callback after a video. Start initializes the ads service when the
 * platform supports it. ShowAds asks for the rewarded placement first and falls back to the
 * skippable one. Every show uses the one static options object, whose result callback is
 * HandleShowResult. So SetFinishedAction must be called before ShowAds for its action to run on
 * that show's result.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsScript : MonoBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Only the first Awake sets this; later instances are not destroyed and keep running.
    /// </summary>
    public static AdsScript Instance; //единственный объект в памяти

    private static ShowOptions options = new ShowOptions();

    private const string REWARDED_KEY = "rewardedVideo";
    private const string SKIPPING_KEY = "video";

    private static Action finishedAction;
    private static bool useActionOnlyFinished = true;

    private static Action<ShowResult> resultAction;
    #endregion

    #region BASIC
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        
        // Every instance assigns the same static handler to the shared options, so repeated Awakes
        // change nothing.
        options.resultCallback = HandleShowResult; 
    }

    private void Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(Advertisement.gameId);
        }
    }
    #endregion

    #region LOGIC
    /// <summary>
    /// Устанавливает действие после просмотра рекламы.
    /// </summary>
    /// <param name="_finishedAction">Действие.</param>
    /// <param name="_useActionOnlyFinished">Если задано true, то действие будет использоватеся только если реклама просмотрена полностью.</param>
    public static void SetFinishedAction(Action _finishedAction, bool _useActionOnlyFinished)
    {
        finishedAction = _finishedAction;
        useActionOnlyFinished = _useActionOnlyFinished;
    }

    public static void ShowAds(bool _isRewarded)
    {
        // If a rewarded video is asked for but not ready, a skippable video is shown instead; if
        // neither is ready, nothing is shown and the pending action stays set.
        if (_isRewarded && AdsIsReady(_isRewarded))
        {
            Advertisement.Show(REWARDED_KEY, options);
        }
        else
        {
            if (AdsIsReady(false))
            {
                Advertisement.Show(SKIPPING_KEY, options);
            }
        }
    }

    public static bool AdsIsReady(bool _isRewarded)
    {
        if (Advertisement.isSupported && Advertisement.isInitialized)
        {
            return _isRewarded ? Advertisement.IsReady(REWARDED_KEY) : Advertisement.IsReady(SKIPPING_KEY); //if rewarded - rewarded else skipping
        }
        return false;
    }

    private static void HandleShowResult(ShowResult _result)
    {
        if (useActionOnlyFinished)
        {
            if (_result == ShowResult.Finished && finishedAction != null)
            {
                finishedAction();
            }
        }
        else if (finishedAction != null)
        {
            finishedAction();
        }
        // Cleared after any result, so an action runs at most once; useActionOnlyFinished is not
        // reset and carries over to the next show.
        finishedAction = null;
    }
    #endregion
}
