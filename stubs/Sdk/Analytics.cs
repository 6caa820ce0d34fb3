// Stand-in for the analytics SDKs (Flurry, Metrix, Fabric Answers), host services: events are only
// written to the log. MonoSingleton is the plug-in's working singleton base.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}

	public sealed class Flurry : MonoSingleton<Flurry>
	{
		public void LogEvent(string eventName, Dictionary<string, string> parameters = null)
		{
			Debug.Log("Flurry event " + eventName + (parameters == null ? "" : " " + string.Join(", ", parameters)));
		}
	}
}

namespace MetrixSDK
{
	public static class Metrix
	{
		private static int sessionNum;

		public static void Initialize(string appId) { sessionNum++; }
		public static int GetSessionNum() { return sessionNum; }
		public static void NewEvent(string slug) { Debug.Log("Metrix event " + slug); }
		public static void NewRevenue(string slug, double revenue) { Debug.Log("Metrix revenue " + slug + " " + revenue); }
	}
}

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogInvite() { Debug.Log("Answers invite"); }
	}
}
