// Stand-in for the OneSignal push SDK, a host service: no push service is reachable here, so the
// device never gets a subscription id and no notification arrives.
using System;

public static class OneSignal
{
	public enum OSInFocusDisplayOption
	{
		None,
		InAppAlert,
		Notification
	}

	public class Builder
	{
		public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) { return this; }
		public void EndInit() { }
	}

	public static event Action<OSSubscriptionStateChanges> subscriptionObserver;
	public static OSInFocusDisplayOption inFocusDisplayType;

	public static Builder StartInit(string appId) { return new Builder(); }
	public static void EnableVibrate(bool enable) { }
	public static void SendTag(string key, string value) { }

	public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
	{
		return new OSPermissionSubscriptionState();
	}
}

public class OSSubscriptionState
{
	public string userId = "";
}

public class OSPermissionSubscriptionState
{
	public OSSubscriptionState subscriptionStatus = new OSSubscriptionState();
}

public class OSSubscriptionStateChanges
{
	public OSSubscriptionState to;
}

public class OSNotification
{
	public OneSignal.OSInFocusDisplayOption displayType;
}

public class OSNotificationOpenedResult
{
	public OSNotification notification;
}
