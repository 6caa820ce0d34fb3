// Stand-in for the OneSignal push SDK, a host service: no push service is reachable here. Started, the
// SDK registers the device once: a few seconds later it has a subscription id, which the subscription
// observer hears on the game's thread. No notification arrives.
using System;
using System.Threading;
using System.Threading.Tasks;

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
		public void EndInit() { Register(); }
	}

	private const int RegistrationMilliseconds = 3000;
	private static bool _registered;
	private static string _userId = "";

	public static event Action<OSSubscriptionStateChanges> subscriptionObserver;
	public static OSInFocusDisplayOption inFocusDisplayType;

	/// <summary>
	/// The first start registers the device: once registered it has its subscription id, and the
	/// observers hear the change on the thread that started the SDK.
	/// </summary>
	private static void Register()
	{
		if (_registered)
			return;
		_registered = true;
		SynchronizationContext context = SynchronizationContext.Current;
		Task.Delay(RegistrationMilliseconds).ContinueWith(_ => context.Post(state =>
		{
			_userId = Guid.NewGuid().ToString("N");
			if (subscriptionObserver != null)
				subscriptionObserver(new OSSubscriptionStateChanges { to = new OSSubscriptionState { userId = _userId } });
		}, null));
	}

	public static Builder StartInit(string appId) { return new Builder(); }
	public static void EnableVibrate(bool enable) { }
	public static void SendTag(string key, string value) { }

	public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
	{
		return new OSPermissionSubscriptionState { subscriptionStatus = new OSSubscriptionState { userId = _userId } };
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
