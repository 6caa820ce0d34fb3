/*
 * Declares event args and delegates for ships, ship element animations and harbor ship detection.
 * The state and time args hold values handed to Ship handlers. HarborShipDetectorArgs carries only
 * a ship id and, unlike the other args classes, does not derive from EventArgs.
 */
using System;
using UnityEngine;

public class ShipEvents
{
	#region --- Ship ---
	public class ShipStateChangeArgs : EventArgs
	{
		public Ship.State newState;
		public Ship.State oldState;

		/// <summary>
		/// New state comes before old in the parameters, matching the field order.
		/// </summary>
		public ShipStateChangeArgs (Ship.State newState, Ship.State oldState)
		{
			this.newState = newState;
			this.oldState = oldState;
		}

	}

	public class ShipTimeChangeArgs : EventArgs
	{
		public int countdownElapsed;
		public int countdownRemaining;
		public int totalTime;
		public Ship.State state;

		/// <summary>
		/// The parameters run remaining, elapsed, total, state; for example (30, 90, 120, s)
		/// records 90 of 120 units elapsed with 30 left.
		/// </summary>
		public ShipTimeChangeArgs (int countdownRemaining, int countdownElapsed, int totalTime, Ship.State state)
		{
			this.state = state;
			this.countdownRemaining = countdownRemaining;
			this.countdownElapsed = countdownElapsed;
			this.totalTime = totalTime;
		}

    }

	public delegate void StateChangeHandler (Ship sender, ShipStateChangeArgs args);
	public delegate void TimeChangeHandler (Ship sender, ShipTimeChangeArgs args);
	public delegate void UpdateHandler (Ship sender);

	#endregion

	#region --- ShipElement ---
	public class ShipElementStateChangeArgs : EventArgs
	{
		public ShipElement.AnimationState newState;
		public ShipElement.AnimationState oldState;

		/// <summary>
		/// New state comes first here as well, so callers that pass old first would store the two
		/// reversed.
		/// </summary>
		public ShipElementStateChangeArgs (ShipElement.AnimationState newState, ShipElement.AnimationState oldState)
		{
			this.newState = newState;
			this.oldState = oldState;
		}

	}

	public delegate void ShipElementStateChange(ShipElement sender, ShipElementStateChangeArgs args);
	#endregion

	#region --- HarborChatConnector ---
	public class HarborShipDetectorArgs
	{
		public int shipId;

		public HarborShipDetectorArgs(int shipId)
		{
			this.shipId = shipId;
		}
	}
	/// <summary>
	/// Both detector delegates share one signature and args type; only the delegate type tells a
	/// newly detected ship from one that no longer exists.
	/// </summary>
	public delegate void NewHaborShipDetectedHandler(HarborChatConnector sender, HarborShipDetectorArgs args);
	public delegate void HarborShipNoLongerExistHandler(HarborChatConnector sender, HarborShipDetectorArgs args);
	#endregion
}
