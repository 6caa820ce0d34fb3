/*
 * Moves a ship between off-screen points and a harbor by reacting to its ShipElement state
 * changes. Each change rebuilds the coming and going paths from the origin and destination fields,
 * then picks a move: placing the ship at the going-path origin, following the coming path in,
 * following the going path out, or heading out from its current spot. Moves run as linear iTween
 * paths whose completion calls OnCompleteAnimation, which feeds the next state back to the ship
 * element. Sorting is turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipDecorator : MapElementDecorator{
	
		/// <summary>
		/// Filled by GetPathCoordinates; the endpoints, step count and animation time must be set
		/// first, as HarborShipDecorator does.
		/// </summary>
		internal List<Vector3> goingPath,commingPath;
		internal IntVector2 goingPathOrigin,commingPathOrigin,goingPathDestination,commingPathDestination;
		internal int _stepsCount,animationTime;
		internal bool initialized;
		
		public	ShipElement shipElement {
			get { return owner as ShipElement; }
		}
	
		#region base

		 internal override void AddOwnerListeners ()
		{
				base.AddOwnerListeners ();
				shipElement.StateChanged += ShipElement_StateChangeHandler;
		}
	
		 internal override void RemoveOwnerListeners ()
		{
				base.RemoveOwnerListeners ();
				shipElement.StateChanged -= ShipElement_StateChangeHandler;
		}

		

		
		public override void Refresh ()
		{
				base.Refresh ();
				shipElement.RefreshData();
		}
		
		#endregion
		
		
	
		#region ship state change handling
		
		
		
	public virtual void ShipElement_StateChangeHandler (ShipElement sender, ShipEvents.ShipElementStateChangeArgs args) {
		// The four state pairs below never overlap, so at most one move starts per change.
		GetPathCoordinates ();
				
		if (IsImmidiatlyArrived (args.oldState, args.newState)) {
			PlaceShipNearHarbor ();
		} 
				
		if (IsArrivinig (args.oldState, args.newState)) {
			MoveToHarbor ();
		} 
				
		if (IsLeaving (args.oldState, args.newState)) {
			MoveToOutOfScreenFromHabor ();
		} 
				
		if (IsImmediatelyLeaving (args.oldState, args.newState)) {
			MoveToOutOfScreen (new Vector3 (gameObject.transform.position.x,0, gameObject.transform.position.z));
		} 
				
		// Runs after every change so the loop matches the element's current state.
		SetAnimationToMoving ();

	}
	
	private void MoveToOutOfScreen(Vector3 startPos) {
		// Listeners are dropped before leaving, so later state changes are not handled; completion
		// still reports left through OnCompleteAnimation.
		RemoveOwnerListeners();
		// Path runs from the current position to the going destination, for a ship that leaves
		// while still arriving.
		List<Vector3> goingxPath = AnimatedMapElementsManager.CreatePath (startPos, new Vector3 (goingPathDestination.x,0, goingPathDestination.z), _stepsCount);
        iTween.MoveTo (gameObject, iTween.Hash ("path", goingxPath.ToArray (), "time", animationTime, "easeType", iTween.EaseType.linear, "onComplete", "OnCompleteAnimation", "oncompleteparams", ShipElement.AnimationState.left));
	}
	
	private bool IsImmediatelyLeaving (ShipElement.AnimationState oldState, ShipElement.AnimationState newState)
	{
		return oldState == ShipElement.AnimationState.arriving && newState == ShipElement.AnimationState.leaving;
	}
	
	private void MoveToOutOfScreenFromHabor() {
		RemoveOwnerListeners();
        iTween.MoveTo (gameObject, iTween.Hash ("path", goingPath.ToArray (), "time", animationTime, "easeType", iTween.EaseType.linear, "onComplete", "OnCompleteAnimation", "oncompleteparams", ShipElement.AnimationState.left));
	}
	
	private bool IsLeaving (ShipElement.AnimationState oldState, ShipElement.AnimationState newState)
	{
		return oldState == ShipElement.AnimationState.arrived && newState == ShipElement.AnimationState.leaving;
	}
	
	private void MoveToHarbor() {
		// Snaps to the coming origin first so the path starts where the ship stands.
		gameObject.transform.position = new Vector3 (commingPathOrigin.x,0, commingPathOrigin.z);
       iTween.MoveTo (gameObject, iTween.Hash ("path", commingPath.ToArray (), "time", animationTime, "easeType", iTween.EaseType.linear, "onComplete", "OnCompleteAnimation", "oncompleteparams", ShipElement.AnimationState.arrived));
	}
	
	private bool IsArrivinig (ShipElement.AnimationState oldState, ShipElement.AnimationState newState)
	{
		// Any state other than arriving that turns into arriving starts the inbound trip.
		return oldState != ShipElement.AnimationState.arriving && newState == ShipElement.AnimationState.arriving;
	}
	
	private void PlaceShipNearHarbor()
	{
			// A ship that appears already arrived is placed at the start of the going path.
			gameObject.transform.position = new Vector3 (goingPathOrigin.x,0, goingPathOrigin.z);
	}
	
	private bool IsImmidiatlyArrived (ShipElement.AnimationState oldState, ShipElement.AnimationState newState)
	{
		return oldState == ShipElement.AnimationState.none && newState == ShipElement.AnimationState.arrived;
	}

		public virtual void GetPathCoordinates() {
			goingPath = new List<Vector3> ();
			commingPath = new List<Vector3> ();
			// The lists created above are replaced by the CreatePath results.
			commingPath = AnimatedMapElementsManager.CreatePath (new Vector3 (commingPathOrigin.x,0, commingPathOrigin.z), new Vector3 (commingPathDestination.x,0, commingPathDestination.z), _stepsCount);
			goingPath = AnimatedMapElementsManager.CreatePath (new Vector3 (goingPathOrigin.x,0, goingPathOrigin.z), new Vector3 (goingPathDestination.x,0, goingPathDestination.z), _stepsCount);

	}

		protected override void SortOrder (bool displaced = false)
		{
		}

		/// <summary>
		/// iTween passes the oncompleteparams value, arrived or left, which is cast back to the
		/// state and applied to the element.
		/// </summary>
		public void OnCompleteAnimation(object state){
				shipElement.StateChange ((ShipElement.AnimationState)state);
		}

	public virtual void SetAnimationToMoving ()
	{
		// Loops moving while arriving or leaving, and idle otherwise.
		bool needsMove = shipElement.state == ShipElement.AnimationState.arriving || shipElement.state == ShipElement.AnimationState.leaving;
			skeletonAnimation.SetAnimation (needsMove ? "moving" : "idle", true, 0);
	}
		
		#endregion
		
		

}
