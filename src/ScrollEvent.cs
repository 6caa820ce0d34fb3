/*
 * Declares scroll-movement args and a delegate whose sender is a Unity ScrollRect; the args store
 * the delta, the previous and new values and an integer direction, all as given.
 */
using System;
using UnityEngine.UI;

public class ScrollEvent : EventArgs
{
	#region --- ScrollRect ---

	public class ScrollArgs : EventArgs
	{
		public float scrollDelta;
		public float oldValue;
		public float newValue;
		public int direction;
		public ScrollArgs (float scrollDelta, float oldValue, float newValue, int direction)
		{
			this.scrollDelta = scrollDelta;
			this.oldValue = oldValue;
			this.newValue = newValue;
			this.direction = direction;
		}

	}

	public delegate void ScrollMovementEventHandler(ScrollRect sender, ScrollArgs args);
	#endregion
}
