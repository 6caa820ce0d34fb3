/*
 * Defines argument classes and delegates for touch and keyboard input. Every touch handler type
 * has the same signature and takes TouchEventArgs, so the phase field, not the delegate type, says
 * which stage an event is at. The three zoom phases have the single TouchZoomHandler between them.
 */
using System;
using UnityEngine;

public class InputEvent
{
	#region --- Touch ---

	public class TouchEventArgs : EventArgs
	{
		public enum Phase {
			began,
			moveBegan,
			moved,
			stationary,
			ended,
			zoom,
			zoomBegan,
			zoomEnded
		};

		public Phase phase;
		/// <summary>
		/// The constructor never sets id, so it stays 0 unless the creator assigns it afterwards.
		/// </summary>
		public int id;
		public Vector3 inputPosition;
		public object data;
		public bool hitRaycastOnGUI;


		public TouchEventArgs (Phase phase, Vector3 inputPosition, object data = null, bool hitRaycastOnGUI = false)
		{
			this.phase = phase;
			this.inputPosition = inputPosition;
			this.data = data;
			this.hitRaycastOnGUI = hitRaycastOnGUI;
		}

	}

	public delegate void TouchBeganHandler(object sender, TouchEventArgs args);
	public delegate void TouchMoveStartedHandler(object sender, TouchEventArgs args);
	public delegate void TouchMovedHandler(object sender, TouchEventArgs args);
	public delegate void TouchStationaryHandler(object sender, TouchEventArgs args);
	public delegate void TouchEndedHandler(object sender, TouchEventArgs args);
	public delegate void TouchZoomHandler(object sender, TouchEventArgs args);
	#endregion

	#region --- Keyboard ---
	public class KeyboardEventArgs : EventArgs
	{
		public KeyCode keyCode;
		/// <summary>
		/// Optional payload, null by default; its type is up to whoever raises the event.
		/// </summary>
		public object data;
		public KeyboardEventArgs (KeyCode keyCode, object data = null)
		{
			this.keyCode = keyCode;
			this.data = data;
		}

	}

	public delegate void KeyDownHandler(object sender, KeyboardEventArgs args);
	public delegate void KeyUpHandler(object sender, KeyboardEventArgs args);
	#endregion
}
