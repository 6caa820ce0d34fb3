/*
 * Harbor ship that reads its path endpoints, step count and animation time from script-engine
 * variables in a harborShip context. These are loaded once, guarded by initialized, before the
 * base class builds the paths. On arriving or leaving it plays a horn sound, and each
 * AddOwnerListeners call raises the static OwnerListenerAdded event with this decorator.
 */
using UnityEngine;

public class HarborShipDecorator : ShipDecorator {

	 public delegate void AddOwnerListener(HarborShipDecorator sender);
	public static event AddOwnerListener OwnerListenerAdded;
	
	public override void GetPathCoordinates() {
		// After the first call this returns at once, so the paths are not rebuilt either.
		if(initialized) return;
		commingPathOrigin = new IntVector2 (_scriptEngine.GetVariable ("@harborShipCommingPathOriginX", new ExecutionContext ("harborShip")).AsInt,_scriptEngine.GetVariable ("@harborShipCommingPathOriginZ", new ExecutionContext ("harborShip")).AsInt);
		commingPathDestination = new IntVector2 (_scriptEngine.GetVariable("@harborShipCommingPathDestinationX", new ExecutionContext("harborShip")).AsInt,_scriptEngine.GetVariable("@harborShipCommingPathDestinationZ", new ExecutionContext("harborShip")).AsInt);
		goingPathOrigin = new IntVector2 (_scriptEngine.GetVariable("@harborShipGoingPathOriginX", new ExecutionContext("harborShip")).AsInt,_scriptEngine.GetVariable("@harborShipGoingPathOriginZ", new ExecutionContext("harborShip")).AsInt);
		goingPathDestination = new IntVector2 (_scriptEngine.GetVariable("@harborShipGoingPathDestinationX", new ExecutionContext("harborShip")).AsInt,_scriptEngine.GetVariable("@harborShipGoingPathDestinationZ", new ExecutionContext("harborShip")).AsInt);
		_stepsCount = _scriptEngine.GetVariable("@stepsCount", new ExecutionContext("harborShip")).AsInt;
		animationTime = _scriptEngine.GetVariable("@animationTime", new ExecutionContext("harborShip")).AsInt;
		initialized = true;
		// Base builds the coming and going paths from the fields just set.
		base.GetPathCoordinates();
	}

	public override void ShipElement_StateChangeHandler (ShipElement sender, ShipEvents.ShipElementStateChangeArgs args)
	{
		// Base handler moves the ship and updates its animation first.
		base.ShipElement_StateChangeHandler (sender, args);
		if(sender.state == ShipElement.AnimationState.arriving || sender.state == ShipElement.AnimationState.leaving)
			_soundManager.Play("ship-horn-high-pitch",ResourceManager.AudioType.mapElements,0.8f,true);
	}

	internal override void AddOwnerListeners ()
	{
		base.AddOwnerListeners ();
		
		// Raised only when something has subscribed to the static event.
		if (OwnerListenerAdded != null)
			OwnerListenerAdded (this);
	}
}
