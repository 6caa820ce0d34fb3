using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's inbox icon: shows its notification mark once the server says the player's inbox has
/// changed (an inboxChange notification on the player's general topic).
/// </summary>
public class InboxIndicator : NorletraObject
{
    public Image iconImage;
    public GameObject notification;

    void Awake()
    {
        UserMQTTNotificationManager.GeneralNotificationReceived += UserMQTTNotificationManager_GeneralNotificationReceivedHandler;
    }

    void OnDestroy()
    {
        UserMQTTNotificationManager.GeneralNotificationReceived -= UserMQTTNotificationManager_GeneralNotificationReceivedHandler;
    }

    private void UserMQTTNotificationManager_GeneralNotificationReceivedHandler(UserMQTTNotificationManager sender, ChatEvent.UserMQTTNotificationArgs args)
    {
        if (args.data.Type == (int)UserMQTTNotificationManager.UserMQTTNotifType.inboxChange)
        {
            notification.SetActive(true);
        }
    }
}
