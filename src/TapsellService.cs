/*
 * Wraps the Tapsell SDK for rewarded video and native banner ads, keeping all state in static
 * fields shared by every instance. Initialize loads the zone ids and key, then initializes the
 * SDK. The request methods start loads whose callbacks fill rewardVideoAdID or nativeAd, and the
 * availability checks read those fields. Showing a video consumes the stored id and requests the
 * next one, and GetNativeBannerAd hands out the current banner while requesting a replacement. In
 * the Unity editor every method that would call the SDK returns early.
 */
using System;
using UnityEngine;
using TapsellSDK;

public class TapsellService : IAdsService
{

    public static string rewardVideoZoneID = string.Empty;
    public static string rewardVideoAdID = string.Empty;
    public static string nativeBannerAdZoneID = string.Empty;
    /// <summary>
    /// Last filled banner. Each fill replaces it, and nothing here sets it back to null.
    /// </summary>
    public static TapsellNativeBannerAd nativeAd;
    public static string tapsellKey;
    private static bool alreadyInitialized = false;
    private static Action<string> rewardNoAdAvailableAction;
    private static Action<TapsellError> rewardErrorAction;
    private static Action<string> rewardNoNetworkAction;
    private static Action<TapsellAd> rewardExpiringAction;
    private static Action<TapsellNativeBannerAd> nativeFilledAction;
    private static Action<string> nativeNoAdAvailableAction;
    private static Action<TapsellError> nativeErrorAction;
    private static Action<string> nativeNoNetworkAction;

    public TapsellService()
    {

    }

    public void Initialize()
    {
        // In the editor the SDK is never initialized and the zone ids keep their empty defaults.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor)
        {
            return;
        }
        // Must run first, because it sets the key passed to initialize and the zone ids that later
        // requests use.
        GetZoneIDAndTapsellKeyByDevice();
        Tapsell.initialize(tapsellKey);
    }

    private void GetZoneIDAndTapsellKeyByDevice()
    {
        rewardVideoZoneID = "YOUR_TAPSELL_REWARD_VIDEO_ZONE_ID";
        nativeBannerAdZoneID = "YOUR_TAPSELL_NATIVE_BANNER_ZONE_ID";
        tapsellKey = "YOUR_TAPSELL_KEY";
    }

    public void RequestForRewardVideoAd()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor)
        {
            return;
        }
        Debug.Log("Requesting for a Tapsell reward video");
        // Cleared first so IsRewardVideoAvailable stays false until a new fill callback stores an
        // id.
        rewardVideoAdID = string.Empty;

        // Only the first callback changes state. The no-ad, error, no-network and expiring
        // callbacks just log, leaving the id empty.
        Tapsell.requestAd(
            rewardVideoZoneID,
            true,
            (TapsellAd result) =>
            {
                Debug.Log("Tapsell Reward Video: onAdAvailable");
                rewardVideoAdID = result.adId;
                // Tells AdsManager a video is ready, passing this service as sender.
                AdsManager.Instance.RewardVideoBecameAvailable(this, new EventArgs());
            },
            (string zoneId) => { Debug.Log("Tapsell Reward Video: No Ad Available for zone: " + zoneId); },
            (TapsellError error) => { Debug.Log("Tapsell Reward Video: " + error.error); },
            (string zoneId) => { Debug.Log("Tapsell Reward Video: No Network"); },
            (TapsellAd result) => { Debug.Log("Tapsell Reward Video: Expiring"); }
        );
    }

    public void RequestForNativeBannerAd(MonoBehaviour adHost)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor)
        {
            return;
        }
        Debug.Log("Tapsell Native Ads: Requesting for tapsell native ads.");

        // A fill overwrites nativeAd. Every failure callback only logs, so an earlier banner stays
        // in place.
        Tapsell.requestNativeBannerAd(
            adHost,
            nativeBannerAdZoneID,
            (TapsellNativeBannerAd result) =>
            {
                Debug.Log("Tapsell Native Ads: Request Filled.");
                nativeAd = result;

            },
            (string zoneId) =>
            {
                Debug.Log("Tapsell Native Ads: No Ad Available for zone: " + zoneId);
            },
            (TapsellError error) =>
            {
                Debug.Log("Tapsell Native Ads: Error: " + error.error);
            },
            (string zoneId) =>
            {
                Debug.Log("Tapsell Native Ads: No Network");
            });
    }

    public bool IsRewardVideoAvailable()
    {
        // True exactly while an id from the last fill is stored. A new request or a show clears
        // it.
        return !string.IsNullOrEmpty(rewardVideoAdID);
    }

    public void ShowRewardVideo(Action<bool> onFinishedResultAction)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor)
        {
            return;
        }
        Debug.Log("Showing a Tapselll Reward Video");
        TapsellAd ad = new TapsellAd
        {
            adId = rewardVideoAdID,
            zoneId = rewardVideoZoneID
        };

        TapsellShowOptions options = new TapsellShowOptions
        {
            backDisabled = false,
            immersiveMode = false,
            showDialog = true,
            rotationMode = TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE
        };

        // The listener is replaced on every show. The callback gets true only when the result is
        // both completed and rewarded; a completed but unrewarded view gives false.
        Tapsell.setRewardListener((TapsellAdFinishedResult result) =>
        {
            if (onFinishedResultAction != null)
            {
                onFinishedResultAction(result.completed && result.rewarded);
            }
        });
        // The ad object already holds its own copy of the id, so clearing it here doesn't affect
        // the show. Requesting before showing lets the next video load while this one plays.
        rewardVideoAdID = string.Empty;
        RequestForRewardVideoAd();
        Tapsell.showAd(ad, options);
    }

    public bool IsNativeBannerAdAvailable()
    {
        // A banner counts as available only once its icon image is set.
        return nativeAd != null && nativeAd.iconImage != null;
    }

    public object GetNativeBannerAd()
    {
        if (nativeAd != null && nativeAd.iconImage != null)
        {
            // The reference is kept before requesting, because a fill callback would overwrite
            // nativeAd. The caller gets the current banner while a replacement loads.
            TapsellNativeBannerAd adReady = nativeAd;
            RequestForNativeBannerAd(AdsManager.Instance);
            return adReady;
        }
        return null;
    }
}
