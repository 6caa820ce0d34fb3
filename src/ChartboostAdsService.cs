/*
 * Wraps the Chartboost SDK behind IAdsService for rewarded videos at the default location only.
 * The native banner members return nothing. Initialize sets caching and consent, then attaches
 * handlers to SDK events. ShowRewardVideo stores the caller's callback in a static field, and the
 * completion handler invokes it with true once the SDK reports the video completed.
 */
using System;
using ChartboostSDK;
using UnityEngine;


public class ChartboostAdsService : IAdsService
{
    /// <summary>
    /// Static, so it is shared by every instance. It holds the callback from the latest
    /// ShowRewardVideo that actually showed a video, and nothing here clears it, so a later
    /// completion event calls the same callback again.
    /// </summary>
    private static Action<bool> adFinishedAction = null;
    private bool autocache = true;

    public ChartboostAdsService()
    {

    }

    public object GetNativeBannerAd()
    {
        return null;
    }

    public void Initialize()
    {
        // setAutoCacheAds to false to cache only when we want
        Chartboost.setAutoCacheAds(autocache);
        Chartboost.setPIDataUseConsent(CBPIDataUseConsent.YesBehavioral);
        Debug.Log("Is CHARTBOOST Initialized: " + Chartboost.isInitialized());
        // Handlers are attached with +=, so every Initialize call adds another copy of each.
        SetupDelegates();
    }

    private void SetupDelegates()
    {
        // Add the didInitialize delegate
        Chartboost.didInitialize += didInitialize;

        // Add the didCompleteRewardedVideo delegate
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
    }

    private void didInitialize(bool status)
    {
        Debug.Log("Chartboost didInitialize: " + status);
    }

    private void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        // Completion only ever reports true; no path here reports false, and the reward amount is
        // ignored.
        if (adFinishedAction == null)
        {

        }
        else
        {
            adFinishedAction(true);
        }
    }

    public bool IsNativeBannerAdAvailable()
    {
        return false;
    }

    public bool IsRewardVideoAvailable()
    {
        Debug.Log("Chartboost IsRewardVideoAvailable: " + Chartboost.hasRewardedVideo(CBLocation.Default));
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    public void RequestForNativeBannerAd(MonoBehaviour adHost)
    {

    }

    public void RequestForRewardVideoAd()
    {
        // Caches only when nothing is ready, so repeated requests don't start extra cache loads.
        if (!Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            // Cache new Video
            Chartboost.cacheRewardedVideo(CBLocation.Default);
        }
    }

    public void ShowRewardVideo(Action<bool> onFinishedResultAction)
    {
        Debug.Log("Chartboost ShowRewardVideo ");
        // With no cached video, nothing is shown and the callback is neither stored nor called.
        if (Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            // Show the rewarded video
            Chartboost.showRewardedVideo(CBLocation.Default);
            adFinishedAction = onFinishedResultAction;
        }
    }
}
