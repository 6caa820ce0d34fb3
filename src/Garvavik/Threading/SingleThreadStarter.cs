using System;
using System.Collections.Generic;
using System.Threading;
using Garvavik.Threading.Internal;
using UnityEngine;

namespace Garvavik.Threading
{
	public static class SingleThreadStarter
	{
		static readonly List<Thread> running = new List<Thread>();

		public static Thread StartSingleThread(ThreadStart work, ThreadPriority priority, bool safeMode)
		{
			var thread = new Thread(() =>
			{
				try
				{
					work();
				}
				catch (ThreadInterruptedException)
				{
				}
				catch (Exception e) when (safeMode)
				{
					UnityEngine.Debug.LogException(e);
				}
				lock (running)
					running.Remove(Thread.CurrentThread);
			});
			// A background thread does not keep the process alive after the player quits.
			thread.IsBackground = true;
			thread.Priority = priority;
			lock (running)
				running.Add(thread);
			thread.Start();
			return thread;
		}

		// This runtime cannot abort a thread: waiting threads are interrupted, the others end with
		// the process.
		public static void AbortRunningThreads()
		{
			lock (running)
			{
				running.ForEach(thread => thread.Interrupt());
				running.Clear();
			}
		}
	}

	// Stops the single threads when the player quits, through a SingleThreadHelper kept across scenes.
	public static class UnityActivityWatchdog
	{
		static SingleThreadHelper watcher;

		public static void Init()
		{
			if (watcher)
				return;

			watcher = new GameObject("LoomThreadWatchdog").AddComponent<SingleThreadHelper>();
			UnityEngine.Object.DontDestroyOnLoad(watcher);
		}
	}
}
