/*
 * Unity component that, when awoken, initializes both watchdogs and schedules
 * MainThreadDispatcher.Update on a repeating 0.005-second timer, while its per-frame Update
 * publishes Time.frameCount to the dispatcher.
 */
using UnityEngine;

namespace Garvavik.Threading.Internal
{
	public class MainThreadDispatchHelper : MonoBehaviour
	{
		private float WaitForSecondsTime = 0.005f;

		private void Awake()
		{
			MainThreadWatchdog.Init();
			UnityActivityWatchdog.Init();
			InvokeRepeating("UpdateMainThreadDispatcher", WaitForSecondsTime, WaitForSecondsTime);
		}

		private void Update()
		{
			MainThreadDispatcher.currentFrame = Time.frameCount;
		}

		private void UpdateMainThreadDispatcher()
		{
			MainThreadDispatcher.Update();
		}
	}
}
