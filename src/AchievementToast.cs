/*
 * Puts the localized achievement message into the toast body, inserting the localized string named
 * by the bundle's "text" entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementToast : DefaultToast
{
    public override void SetData(ToastQueueData toastQueueData)
    {
        base.SetData(toastQueueData);
        if (this.bundle != null && this.bundle.ContainsKey("text"))
        {
            this.bodyText.SetText(true, "achievement_toast_message", _localization.GetString(this.bundle["text"].ToString()));
        }
    }
}
