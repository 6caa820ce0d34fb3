/*
 * Remembers the first thread that calls Init and looks like the Unity main thread (not MTA,
 * managed id at most 1, not pooled), so CheckIfMainThread can compare against it.
 */
using System.Threading;

using UnityEngine;

namespace Garvavik.Threading.Internal
{
	public class MainThreadWatchdog
	{
		static Thread mainThread = null;

		public static void Init()
		{
			if (mainThread != null)
				return;

			Thread ct = Thread.CurrentThread;

			if (ct.GetApartmentState() == ApartmentState.MTA || ct.ManagedThreadId > 1 ||
				ct.IsThreadPoolThread)
			{
				UnityEngine.Debug.Log("Trying to Init a WorkerThread as the MainThread! ");
			}
			else
			{
				mainThread = ct;
			}
		}

		public static bool CheckIfMainThread()
		{
			// Records the caller if none is stored yet; from a worker thread this only logs, and
			// the comparison below yields false.
			Init();

			return Thread.CurrentThread == mainThread;
		}
	}
}
