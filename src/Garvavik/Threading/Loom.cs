using System;
using System.Threading;
using Garvavik.Threading.Internal;
using UnityEngine;

namespace Garvavik.Threading
{
	public static class Loom
	{
		static GameObject helperObject;

		// Only the main thread can create the object that drives MainThreadDispatcher, so work queued
		// from other threads waits until Loom is first used on the main thread.
		static void EnsureHelper()
		{
			if (helperObject || !MainThreadWatchdog.CheckIfMainThread())
				return;

			// The start may already have put the helper in place, as a scene would.
			MainThreadDispatchHelper existing = UnityEngine.Object.FindObjectOfType<MainThreadDispatchHelper>();
			if (existing)
			{
				helperObject = existing.gameObject;
				return;
			}
			helperObject = new GameObject("Loom");
			helperObject.AddComponent<MainThreadDispatchHelper>();
			UnityEngine.Object.DontDestroyOnLoad(helperObject);
		}

		/// <summary>
		/// Runs the action at once on the main thread, or queues it for a later frame from any other
		/// thread. waitForExecution blocks the caller until it has run; safeMode logs its exceptions.
		/// </summary>
		public static void DispatchToMainThread(Action action, bool waitForExecution = false, bool safeMode = true)
		{
			if (!MainThreadWatchdog.CheckIfMainThread())
			{
				MainThreadDispatcher.Enqueue(action, waitForExecution, safeMode);
				return;
			}
			EnsureHelper();
			MainThreadDispatcher.Run(action, safeMode);
		}

		public static Thread StartSingleThread(ThreadStart work, ThreadPriority priority = ThreadPriority.Normal, bool safeMode = true)
		{
			EnsureHelper();
			return SingleThreadStarter.StartSingleThread(work, priority, safeMode);
		}

		public static ThreadPoolScheduler CreateThreadPoolScheduler()
		{
			EnsureHelper();
			return new ThreadPoolScheduler();
		}
	}
}
