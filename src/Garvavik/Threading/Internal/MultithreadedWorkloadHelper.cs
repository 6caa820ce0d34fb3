/*
 * Splits an array of work items into contiguous slices, wraps each slice with the executor in a
 * ThreadWorkDistribution, and starts them on a ThreadPoolScheduler, creating one when none is
 * passed. Completion callbacks are routed through a per-call session object, and the scheduler is
 * returned so the caller can track the run.
 */
using System.Diagnostics;
using UnityEngine;

namespace Garvavik.Threading.Internal
{
	public static class MultithreadedWorkloadHelper
	{
		public static ThreadPoolScheduler StartMultithreadedWorkloadExecution<D, T>(D executor, T[] workLoad, object extraArgument, MultithreadedWorkloadComplete<T> onComplete, MultithreadedWorkloadPackageComplete<T> onPackageComplete, int maxThreads = -1, ThreadPoolScheduler scheduler = null, bool safeMode = true)
		{
			if (scheduler == null)
			{
				scheduler = Loom.CreateThreadPoolScheduler();
			}
			else
			{
				if (scheduler.isBusy)
				{
					UnityEngine.Debug.LogError("Provided Scheduler stil busy!!!");
				}
			}
			
			// A non-positive maxThreads means one less than the core count, never below one; 8
			// cores gives 7 threads.
			if (maxThreads <= 0)
			{
				maxThreads = Mathf.Max(SystemInfo.processorCount - 1, 1);
			}
			
			// create 2 times more threads than cores so some cores can be waiting for transfer to complete
			int packageMultiplier = 1;
			if(maxThreads > 1)
				packageMultiplier = 2;
			// Example: 10 items with maxThreads 3 gives min(6, 10) = 6 packages of ceil(10 / 6) =
			// 2 items, slices [0,2) through [8,10), and a sixth package [10,10) that is empty.
			int packageCount = Mathf.Min((maxThreads * packageMultiplier), workLoad.Length);

			// compute amount of work per thread
			int amoutOfWorkPerThread = (int) (Mathf.Ceil(workLoad.Length / (float) packageCount));

			//create (byThread-count) work packages
			ThreadWorkDistribution<T>[] packages = new ThreadWorkDistribution<T>[packageCount];
			var type = typeof(D);
			int sliceIndex = 0;
			for (int i = 0; i < packageCount; i++)
			{
				int amount = Mathf.Min(workLoad.Length - sliceIndex, amoutOfWorkPerThread);

				// D is matched by exact type, not by inheritance, to choose the constructor; only
				// the Arg variants also receive extraArgument.
				if (type == typeof(ThreadWorkloadExecutor<T>))
				{
					packages[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutor<T>, workLoad, sliceIndex, sliceIndex + amount);
				}
				else if (type == typeof(ThreadWorkloadExecutorIndexed<T>))
				{
					packages[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutorIndexed<T>, workLoad, sliceIndex, sliceIndex + amount);
				}
				else if (type == typeof(ThreadWorkloadExecutorArg<T>))
				{
					packages[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutorArg<T>, workLoad, extraArgument, sliceIndex, sliceIndex + amount);
				}
				else if (type == typeof(ThreadWorkloadExecutorArgIndexed<T>))
				{
					packages[i] = new ThreadWorkDistribution<T>(executor as ThreadWorkloadExecutorArgIndexed<T>, workLoad, extraArgument, sliceIndex, sliceIndex + amount);
				}

				packages[i].ID = i;
				// Advances by the full per-package amount even when the slice above was clipped,
				// so later slices start at or past the array end and get zero items.
				sliceIndex += amoutOfWorkPerThread;
			}
			
			// create local session variable ( so that there can be invoked more workloadexecutions)
			var session = new ThreadWorkDistributionSession<T> {
				workLoad = workLoad,
				onComplete = onComplete,
				onPackageComplete = onPackageComplete,
				packages = packages
			};
			
			// The session keeps its own packages and callbacks, so another workload started
			// meanwhile does not share this state.
			scheduler.StartASyncThreads(packages, session.onCompleteBubble, session.onPackageCompleteBubble, maxThreads, safeMode);

			return scheduler;
		}
	}
}
