using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Rewarded videos that stand in for a small gem payment: starts the ad networks, says whether a
/// video may be offered for a price, plays one from the first network that has it ready, and keeps
/// the count of videos watched today against the script's daily limit.
/// </summary>
public class AdsManager : NorletraObject
{
    private static AdsManager _instance;

    /// <summary>
    /// The networks, in the order a video is looked for. Each one decides for itself whether it
    /// runs here (Unity Ads only on the turk and middleeast connections).
    /// </summary>
    private readonly List<IAdsService> _services = new List<IAdsService>
    {
        new TapsellService(),
        new UnityAdsService(),
        new ChartboostAdsService()
    };

    /// <summary>
    /// Raised when a network reports a new video ready.
    /// </summary>
    public event EventHandler OnRewardVideoBecomeAvailable;

    public static AdsManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<AdsManager>();
            return _instance;
        }
    }

    private void Start()
    {
        foreach (IAdsService service in _services)
        {
            service.Initialize();
            service.RequestForRewardVideoAd();
        }
    }

    /// <summary>
    /// True when a video may pay this many gems: no more than the script's @gemsToReplaceByVideo,
    /// today's limit not reached and a video ready.
    /// </summary>
    public bool CanShowRewardVideoAd(int gemCount)
    {
        return gemCount <= _player.gemsToReplaceByVideo
            && WatchedToday() < maxDailyRewardVideos
            && _services.Any(x => x.IsRewardVideoAvailable());
    }

    /// <summary>
    /// Whether today's limit of videos still allows one more, by the count kept on this device.
    /// </summary>
    public Task<bool> CanWatchAnyMoreRewardVideosToday()
    {
        return Task.FromResult(WatchedToday() < maxDailyRewardVideos);
    }

    /// <summary>
    /// Plays a video from the first network that has one ready; the callback gets true when it was
    /// watched to the end, and false at once when no network has a video.
    /// </summary>
    public void ShowRewardVideo(Action<bool> onFinishedResultAction)
    {
        IAdsService service = _services.FirstOrDefault(x => x.IsRewardVideoAvailable());
        if (service == null)
        {
            onFinishedResultAction?.Invoke(false);
            return;
        }
        service.ShowRewardVideo(onFinishedResultAction);
    }

    /// <summary>
    /// Counts a video watched to the end towards today's limit and asks the networks for the next
    /// one.
    /// </summary>
    public void RewardVideoAdDisplayComplete()
    {
        UserPrefs.SetInt(UserPrefs.prefKey.todays_displayed_ads_count, WatchedToday() + 1);
        UserPrefs.SetString(UserPrefs.prefKey.last_date_with_a_reward_video_ad_impresssion, Today());
        foreach (IAdsService service in _services)
            service.RequestForRewardVideoAd();
    }

    /// <summary>
    /// Called by a network when it has a video ready.
    /// </summary>
    public void RewardVideoBecameAvailable(object sender, EventArgs args)
    {
        if (OnRewardVideoBecomeAvailable != null)
            OnRewardVideoBecomeAvailable(sender, args);
    }

    private int maxDailyRewardVideos
    {
        get { return _scriptEngine.GetVariable("@maxDailyRewardVideos", new ExecutionContext("player")).AsInt; }
    }

    /// <summary>
    /// The videos watched today (UTC); the count of an earlier day is 0.
    /// </summary>
    private int WatchedToday()
    {
        if (UserPrefs.GetString(UserPrefs.prefKey.last_date_with_a_reward_video_ad_impresssion) != Today())
            return 0;
        return UserPrefs.GetInt(UserPrefs.prefKey.todays_displayed_ads_count);
    }

    private static string Today()
    {
        return TimeManagerCore.UtcNow.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
    }
}
