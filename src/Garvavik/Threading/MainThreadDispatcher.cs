using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Garvavik.Threading
{
	// The work queued for the main thread. MainThreadDispatchHelper runs it there.
	public static class MainThreadDispatcher
	{
		static readonly ConcurrentQueue<(Action action, bool safeMode, ManualResetEventSlim done)> queue = new ConcurrentQueue<(Action, bool, ManualResetEventSlim)>();

		// Time.frameCount, set by MainThreadDispatchHelper every frame.
		public static int currentFrame;

		internal static void Enqueue(Action action, bool waitForExecution, bool safeMode)
		{
			using (ManualResetEventSlim done = waitForExecution ? new ManualResetEventSlim() : null)
			{
				queue.Enqueue((action, safeMode, done));
				done?.Wait();
			}
		}

		internal static void Run(Action action, bool safeMode)
		{
			try
			{
				action();
			}
			catch (Exception e) when (safeMode)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		// Runs what was queued before the call. An exception outside safe mode leaves the rest for
		// the next call.
		public static void Update()
		{
			for (int count = queue.Count; count > 0 && queue.TryDequeue(out var item); count--)
			{
				try
				{
					Run(item.action, item.safeMode);
				}
				finally
				{
					item.done?.Set();
				}
			}
		}
	}
}
