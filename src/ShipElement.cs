/*
 * Base ship element whose animation state drives selection and a state-change event. StateChange
 * records the previous state, stores the new one, then raises StateChanged with both; subclasses
 * extend Select and RefreshData.
 */
using System;
using System.Linq;
using UnityEngine;
using Norletra;
using Norletra.Events;

public class ShipElement : MapElement
{
	public enum AnimationState
	{
		none = -1,
		arriving = 1,
		arrived = 2,
		leaving = 3,
		left = 4
	}
	public AnimationState state = AnimationState.none;
	public AnimationState oldState = AnimationState.none;
	private event ShipEvents.ShipElementStateChange stateChanged;
	/// <summary>
	/// The add accessor skips a handler already in the invocation list, so subscribing twice still
	/// gives one call per event.
	/// </summary>
	public event ShipEvents.ShipElementStateChange StateChanged
	{
		add
		{
			if(stateChanged == null || !stateChanged.GetInvocationList().Contains(value))
				stateChanged += value;
		}
		remove
		{
			stateChanged -= value;
		}
	}
	public override bool Select(bool holdSelect = false)
	{
		// Ships that are leaving, gone or unset cannot be selected; in visit mode the select event
		// fires but false is returned.
		if(state == AnimationState.leaving || state == AnimationState.left ||
				state == AnimationState.none)
			return false;
		if(AppController.MAP_VISIT)
		{
			DispatchSelectEvent(true, false);
			return false;
		}
		if(IsLockedForTraining()) return false;

		DispatchSelectEvent(true, false);
		return true;
	}
	/// <summary>
	/// Raises the event with the given states without updating state or oldState.
	/// </summary>
	protected void FireStateChangeEvent(AnimationState newState, AnimationState oldState)
	{
		if(stateChanged != null)
			stateChanged(this, new ShipEvents.ShipElementStateChangeArgs(newState, oldState));
	}
	public bool IsShipInArrivingStates()
	{
		return state == AnimationState.arrived || state == AnimationState.arriving;
	}
	public virtual void RefreshData(){}
	#region PublicProperty
	protected Harbor harbor => _sceneManager.mapElements.Get<Harbor>(Type.harbor);
	#endregion

	#region Handlers
	#region IO

	#region Output
	public virtual void StateChange(AnimationState newState)
	{
		oldState = state;
		state = newState;
		if(stateChanged != null)
			stateChanged(this, new ShipEvents.ShipElementStateChangeArgs(state, oldState));
	}
	#endregion Output

	#endregion IO

	#endregion Handlers
}
