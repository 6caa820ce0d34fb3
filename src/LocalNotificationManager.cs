/*
 * Schedules, cancels and clears Android local notifications through a Java plugin object reached
 * from Unity. Init must run first: it looks up the current activity and the plugin instance once,
 * hands the activity to the plugin, then cancels and clears anything pending. Every other call
 * posts its plugin call to the activity's UI thread through runOnUiThread.
 */
using System;
using UnityEngine;

public class LocalNotificationManager
{
   

    private static AndroidJavaObject toastExample = null;

    private static AndroidJavaObject activityContext;

    


    public LocalNotificationManager()
    {

    }
    public static int localNotificationCount
    {
        get
        {
            return -1;
        }
    }
    // Since the use of Android Context must be done on the main thread, request an inited instance on the main thread
    public static void Init()
    {
        // The lookup happens only on the first call; later calls go straight to the cancel and
        // clear steps.
        if (toastExample == null)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                activityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }

            using (var pluginClass = new AndroidJavaClass("com.tod.unityplugins.localnotificationlibrary.NotifySystem"))
            {
                if (pluginClass != null)
                {
                    toastExample = pluginClass.CallStatic<AndroidJavaObject>("instance");
                    toastExample.Call("setContext", activityContext);
                }
            }
        }
        CancelAllLocalNotifications();
        ClearLocalNotifications();
    }

    // Schedule a new local notification with an optional delay
    public static void ScheduleLocalNotification(string message, int delayTime, string title = "")
    {
        // Only an empty string is swapped for the localized app name; a null title is passed on as
        // is.
        if (title == string.Empty)
            title = Localization.instance.GetString("app_name");
        Debug.Log(" A local notification with title : " + message + " and delayTime : " + delayTime);
        try
        {
            activityContext.Call("runOnUiThread",new AndroidJavaRunnable(() =>
            {
                // Title, message and delay go to the plugin's send method unchanged.
                toastExample.Call("send", title, message, delayTime);
            }));
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
        }
    }

    // Clear the current App's notifications
    public static void ClearLocalNotifications()
    {
        activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            toastExample.Call("removeAll");
        }));
        // This log line is written once the call is posted, which may be before the plugin has run
        // it.
        UnityEngine.Debug.Log("All fired notifications now cleared ... ");
    }

    // Cancel the current App's notifications
    public static void CancelAllLocalNotifications()
    {
        activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            toastExample.Call("cancel", -1);
        }));
        UnityEngine.Debug.Log("All Notifications Canceled ...");
    }
}
