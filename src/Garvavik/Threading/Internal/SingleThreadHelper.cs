/*
 * Unity component that aborts threads started through SingleThreadStarter when the application
 * quits.
 */
using UnityEngine;

namespace Garvavik.Threading.Internal
{
	public class SingleThreadHelper : MonoBehaviour
	{
		private void OnApplicationQuit()
		{
			SingleThreadStarter.AbortRunningThreads();
		}
	}

}
