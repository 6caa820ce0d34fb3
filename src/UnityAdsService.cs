/*
 * Wraps Unity Ads for rewarded videos on the "rewardedVideo" placement. Readiness is queried from
 * the SDK directly, so the request method and the native banner members do nothing. Initialize
 * picks a game id from the app's connection setting.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsService : IAdsService
{
    public UnityAdsService()
    {

    }

    public void Initialize()
    {
        // Only the turk and middleeast connections initialize; any other value skips
        // initialization entirely.
        if (AppController.instance.appConfig.connection == AppConfig.Connection.turk)
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_TURK");
        else if (AppController.instance.appConfig.connection == AppConfig.Connection.middleeast)
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_MIDDLEEAST");
    }

    public void RequestForRewardVideoAd()
    {

    }

    public bool IsRewardVideoAvailable()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowRewardVideo(Action<bool> onFinishedResultAction)
    {
        Debug.Log("Showing a UnityAds Reward Video");
        ShowOptions opts = new ShowOptions
        {
            resultCallback = (ShowResult result) =>
            {
                // A null callback is ignored. Only Finished reports true, so a skipped or failed
                // view reports false.
                if (onFinishedResultAction != null)
                    onFinishedResultAction(result == ShowResult.Finished);
            }
        };
        Advertisement.Show("rewardedVideo", opts);
    }

    public void RequestForNativeBannerAd(MonoBehaviour adHost)
    {

    }

    public bool IsNativeBannerAdAvailable()
    {
        return false;
    }

    public object GetNativeBannerAd()
    {
        return null;
    }
}
