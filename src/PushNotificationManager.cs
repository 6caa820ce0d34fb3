/*
 * Sets up OneSignal push notifications on Start and keeps the device's push id in the player's
 * profile under the "push.token" key. Start initialises OneSignal with the app id from the app
 * config, registers an opened-notification logger and a subscription observer, and sets vibration.
 * When the observer sees a non-empty user id, UpdatePushToken queries OneSignal again through
 * pushToken and stores the result. The static instance accessor finds or creates the hosting
 * GameObject, and creating it runs Start and so triggers initialisation.
 */
using UnityEngine;

public class PushNotificationManager : MonoBehaviour
{
    /// <summary>
    /// Only this class can set this and it never does, so EnableVibrate is always called with
    /// false.
    /// </summary>
    private bool vibrationState = false;
    private static PushNotificationManager _instance = null;
    /// <summary>
    /// Queries OneSignal afresh on every read rather than caching. A missing status or any
    /// exception yields an empty string; otherwise userId is returned unchanged.
    /// </summary>
    public static string pushToken
    {
        get
        {
            try
            {
                OSPermissionSubscriptionState status = OneSignal.GetPermissionSubscriptionState();
                if (status == null || status.subscriptionStatus == null)
                {
                    Debug.LogWarning("OneSignal status is null!");
                    return string.Empty;
                }
                return status.subscriptionStatus.userId;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.ToString());
                return string.Empty;
            }
        }
    }

    public void Start()
    {
        OneSignalInitialization();
    }
    private void OneSignalInitialization()
    {
        Debug.Log("PushNotificationManager - Initializing OneSignal instance...");
        // The opened handler is attached inside the StartInit/EndInit chain so it is in place when
        // initialisation completes.
        OneSignal.StartInit(AppController.instance.appConfig.onesignal_appID).HandleNotificationOpened(HandleNotificationOpened).EndInit();
        // Set vibration on OneSignal notifications
        OneSignal.EnableVibrate(vibrationState);
        // Register user state change evento to get the Player ID and subscription status
        OneSignal.subscriptionObserver += OneSignal_subscriptionObserver;
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    /// <summary>
    /// The null-conditional chain treats a null change set or null new state like an empty id, so
    /// no update is attempted until OneSignal reports a player id.
    /// </summary>
    private void OneSignal_subscriptionObserver(OSSubscriptionStateChanges stateChanges)
    {
        Debug.Log("OneSignal_subscriptionObserver called!!");
        if (string.IsNullOrEmpty(stateChanges?.to?.userId))
        {
            Debug.LogWarning("OneSignal userid is empty on subscription state changed");
            return;
        }

        UpdatePushToken();
    }

    /// <summary>
    /// Reads pushToken twice, and each read is a separate OneSignal query. An empty id is skipped
    /// so it is never written to the profile key.
    /// </summary>
    public static void UpdatePushToken()
    {
        Debug.Log(string.Format("Updating push token key value : {0}", pushToken));
        if (!string.IsNullOrEmpty(pushToken))
        {
            ProfileKeyValueManager.instance.updateKey("push.token", pushToken);
        }
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        // If result or its notification is null, the whole argument is null and the log shows an
        // empty type.
        Debug.Log(string.Format("Game opened by notification type : {0}", result?.notification?.displayType.ToString()));
    }

    /// <summary>
    /// Tag values go to OneSignal as strings, e.g. 5 is sent as "5".
    /// </summary>
    public void SetTag(string tagName, int value)
    {
        OneSignal.SendTag(tagName, value.ToString());
    }

    /// <summary>
    /// Lazy singleton cached after the first call. An existing scene object named
    /// "PushNotificationManager" is reused as is. Otherwise a new one is created with the component
    /// and kept across scene loads.
    /// </summary>
    public static PushNotificationManager instance()
    {
        if (_instance == null)
        {
            GameObject go = GameObject.Find("PushNotificationManager");
            if (go == null)
            {
                go = new GameObject("PushNotificationManager");
                go.AddComponent<PushNotificationManager>();
                GameObject.DontDestroyOnLoad(go);
            }
            _instance = go.GetComponent<PushNotificationManager>();
        }
        return _instance;
    }
}
