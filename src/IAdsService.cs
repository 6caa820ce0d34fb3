using System;
using UnityEngine;

/// <summary>
/// One ad network as AdsManager uses it: rewarded videos, and native banners where the network
/// has them.
/// </summary>
public interface IAdsService
{
    void Initialize();

    void RequestForRewardVideoAd();

    bool IsRewardVideoAvailable();

    /// <summary>
    /// Plays the ready video; the callback gets true when it was watched to the end.
    /// </summary>
    void ShowRewardVideo(Action<bool> onFinishedResultAction);

    /// <summary>
    /// Asks for a native banner; the host runs the network's requests.
    /// </summary>
    void RequestForNativeBannerAd(MonoBehaviour adHost);

    bool IsNativeBannerAdAvailable();

    object GetNativeBannerAd();
}
