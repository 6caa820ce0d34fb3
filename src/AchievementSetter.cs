using System;
using System.Collections.Generic;

/// <summary>
/// Sets the achievements' progress and tells when one changes: reaching the step of the next tier
/// to collect queues the achievement toast (which opens the achievements popup), and a collected
/// tier is announced through AchievementUpdated.
/// </summary>
public class AchievementSetter
{
    /// <summary>
    /// Raised with the achievement whose tier was reached or collected.
    /// </summary>
    public event Action<AchievementData> AchievementUpdated;

    /// <summary>
    /// Sets the progress; when it crosses the step of the tier to collect, the player is told.
    /// </summary>
    public void SetProgress(AchievementData data, int progress)
    {
        string key = data.collectableCurrentKey;
        int oldProgress = data.progress;
        data.progress = progress;
        if (key == string.Empty || data.collectedRewards >= data.SubAchievements.Count)
            return;

        int step = data.SubAchievements[key].stepCount;
        if (oldProgress < step && progress >= step)
        {
            ShowToast(key);
            FireAchievementUpdateEvent(data);
        }
    }

    public void FireAchievementUpdateEvent(AchievementData data)
    {
        if (AchievementUpdated != null)
            AchievementUpdated(data);
    }

    private static void ShowToast(string tierKey)
    {
        Dictionary<string, object> bundle = new Dictionary<string, object>();
        bundle.Add("text", tierKey + "_header");
        bundle.Add("icon", AchievementData.GetTypeByKey(tierKey).ToString().Replace('_', '-'));
        ToastManager.instance.AddToQueue(new ToastQueueData(ToastManager.Type.achievement, bundle, delegate
        {
            PopupManager.instance.Add(PopupManager.PopupType.achievement, new Dictionary<string, bool> { { "celebrate", true } });
        }));
    }
}
