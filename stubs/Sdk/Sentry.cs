// Stand-in for the crash-report SDKs (Sentry, SharpRaven), host services: reports and breadcrumbs are
// only written to the log.
using UnityEngine;

namespace Sentry
{
	public class SentryEvent
	{
		public string message;
		public string level;

		public SentryEvent(string message) { this.message = message; }
	}

	public static class SentrySdk
	{
		public static void CaptureEvent(SentryEvent e) { Debug.Log("Sentry " + e.level + ": " + e.message); }
		public static void AddBreadcrumb(string message) { Debug.Log("Sentry breadcrumb: " + message); }
	}
}

namespace SharpRaven.Data
{
	public class SentryUser
	{
		public string Id;
		public string Username;

		public SentryUser(string username) { Username = username; }
	}

	public interface ISentryUserFactory
	{
		SentryUser Create();
	}
}
