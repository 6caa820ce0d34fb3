using System;
using System.Threading;
using UnityEngine;

namespace Garvavik.Threading
{
	public interface IThreadWorkerObject
	{
		void ExecuteThreadedWork();
	}

	// Runs the workers on at most maxThreads pool threads and reports each one, then all of them, on
	// the main thread.
	public class ThreadPoolScheduler
	{
		// Changed on the main thread only: set at the start, counted down as the reports arrive.
		int pending;

		public bool isBusy => pending > 0;

		public void StartASyncThreads(IThreadWorkerObject[] workers, Action<IThreadWorkerObject[]> onComplete, Action<IThreadWorkerObject> onWorkerComplete, int maxThreads = -1, bool safeMode = true)
		{
			pending = workers.Length;
			if (pending == 0)
				Loom.DispatchToMainThread(() => onComplete?.Invoke(workers), false, safeMode);

			int next = -1;
			for (int t = Mathf.Min(maxThreads > 0 ? maxThreads : SystemInfo.processorCount, pending); t > 0; t--)
			{
				ThreadPool.QueueUserWorkItem(_ =>
				{
					for (int i; (i = Interlocked.Increment(ref next)) < workers.Length;)
					{
						IThreadWorkerObject worker = workers[i];
						try
						{
							worker.ExecuteThreadedWork();
						}
						catch (Exception e)
						{
							// Always caught: an exception on a pool thread would end the process.
							UnityEngine.Debug.LogException(e);
						}
						Loom.DispatchToMainThread(() =>
						{
							pending--;
							onWorkerComplete?.Invoke(worker);
							if (pending == 0)
								onComplete?.Invoke(workers);
						}, false, safeMode);
					}
				});
			}
		}
	}
}
