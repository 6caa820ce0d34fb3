/*
 * Splits a workload array into index ranges that ThreadPoolScheduler runs as workers on pool
 * threads. Each ThreadWorkDistribution package turns one of four executor shapes into a single
 * (item, index) action, then feeds it every item of its range. ThreadWorkDistributionSession holds
 * the workload and the caller's callbacks. Its Bubble methods match the scheduler's onComplete and
 * onWorkerComplete signatures, so they report the whole array, or the finished package's range.
 */
using System;

namespace Garvavik.Threading
{
	public delegate void ThreadWorkloadExecutor<T>(T item);
	public delegate void ThreadWorkloadExecutorIndexed<T>(T item, int index);
	public delegate void ThreadWorkloadExecutorArg<T>(T item, object extraArgument);
	public delegate void ThreadWorkloadExecutorArgIndexed<T>(T item, int index, object extraArgument);

	public delegate void MultithreadedWorkloadComplete<T>(T[] workLoad);
	// A package is done: the items from firstIndex up to (not including) endIndex.
	public delegate void MultithreadedWorkloadPackageComplete<T>(T[] workLoad, int firstIndex, int endIndex);

	// One package of a workload: each item from firstIndex up to (not including) endIndex goes to the executor.
	public class ThreadWorkDistribution<T> : IThreadWorkerObject
	{
		public int ID;
		public readonly int firstIndex, endIndex;
		readonly T[] workLoad;
		/// <summary>
		/// Every executor shape is reduced to this (item, index) action; shapes without an index
		/// ignore it.
		/// </summary>
		readonly Action<T, int> execute;

		ThreadWorkDistribution(T[] workLoad, int firstIndex, int endIndex, Action<T, int> execute)
		{
			this.workLoad = workLoad;
			this.firstIndex = firstIndex;
			this.endIndex = endIndex;
			this.execute = execute;
		}

		public ThreadWorkDistribution(ThreadWorkloadExecutor<T> executor, T[] workLoad, int firstIndex, int endIndex)
			: this(workLoad, firstIndex, endIndex, (item, i) => executor(item)) { }

		public ThreadWorkDistribution(ThreadWorkloadExecutorIndexed<T> executor, T[] workLoad, int firstIndex, int endIndex)
			: this(workLoad, firstIndex, endIndex, (item, i) => executor(item, i)) { }

		/// <summary>
		/// extraArgument is captured once, so every item of the package gets the same object.
		/// </summary>
		public ThreadWorkDistribution(ThreadWorkloadExecutorArg<T> executor, T[] workLoad, object extraArgument, int firstIndex, int endIndex)
			: this(workLoad, firstIndex, endIndex, (item, i) => executor(item, extraArgument)) { }

		public ThreadWorkDistribution(ThreadWorkloadExecutorArgIndexed<T> executor, T[] workLoad, object extraArgument, int firstIndex, int endIndex)
			: this(workLoad, firstIndex, endIndex, (item, i) => executor(item, i, extraArgument)) { }

		public void ExecuteThreadedWork()
		{
			// Half-open range: firstIndex 2 and endIndex 5 run items 2, 3 and 4; equal indices run
			// nothing.
			for (int i = firstIndex; i < endIndex; i++)
				execute(workLoad[i], i);
		}
	}

	// One workload execution: turns the scheduler's reports into the caller's callbacks.
	public class ThreadWorkDistributionSession<T>
	{
		public T[] workLoad;
		public MultithreadedWorkloadComplete<T> onComplete;
		public MultithreadedWorkloadPackageComplete<T> onPackageComplete;
		public ThreadWorkDistribution<T>[] packages;

		/// <summary>
		/// The finished workers are not reported; the caller gets its own workLoad array back.
		/// </summary>
		public void onCompleteBubble(IThreadWorkerObject[] finished) => onComplete?.Invoke(workLoad);

		public void onPackageCompleteBubble(IThreadWorkerObject finished)
		{
			// The cast holds only for packages of this T; any other worker throws
			// InvalidCastException.
			var package = (ThreadWorkDistribution<T>)finished;
			onPackageComplete?.Invoke(workLoad, package.firstIndex, package.endIndex);
		}
	}
}
