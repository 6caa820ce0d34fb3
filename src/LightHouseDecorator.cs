/*
 * Lighthouse visuals that follow the co-op event state: idle while no event runs, and a looping
 * fire effect during the event or reward collection. Listening to the co-op manager is added and
 * removed together with the owner listeners, and selection adds a punch effect.
 */
using UnityEngine;

public class LightHouseDecorator : MapElementDecorator {

	public LightHouse lightHouseElement {
		get { return owner as LightHouse; }
	}

	internal override void AddOwnerListeners ()
	{
		base.AddOwnerListeners ();
		
		_coopManager.OnCoopStateChange += CoopManager_OnCoopStateChange;
	}
	
	internal override void RemoveOwnerListeners ()
	{
		base.RemoveOwnerListeners ();
		
		// The manager reference may be null at removal time.
		if (_coopManager != null)
			_coopManager.OnCoopStateChange -= CoopManager_OnCoopStateChange;
	}

	protected override void Select (bool isSelected, bool isLong)
	{
		base.Select (isSelected, isLong);

		if (isSelected) {
			Punch ();
		}
	}
	
	void CoopManager_OnCoopStateChange (CoopManager.CoopState newState)
	{
		// States not listed leave the current animation unchanged.
		switch (newState) {
		case CoopManager.CoopState.None:
		case CoopManager.CoopState.NotEnrolled:
		case CoopManager.CoopState.WaitingForStart:
		case CoopManager.CoopState.noTribe:
			skeletonAnimation.SetAnimation ("idle", true, 0);
			break;
		case CoopManager.CoopState.DuringTheEvent:
		case CoopManager.CoopState.CollectReward:
			skeletonAnimation.SetAnimation ("fire-effect", true, 0);
			break;
		}		
	}
	
}
