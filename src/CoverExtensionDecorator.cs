/*
 * Extension cover: each Refresh re-sorts it, and a state change switches to the skin named after
 * that state.
 */
using UnityEngine;

public class CoverExtensionDecorator : BuildingDecorator {

	protected override void Start() {
	}
	
	public override void Refresh() {
    		SortOrder();
		if(reservedState == building.state) return;
		
		reservedState = building.state;
		ChangeSkin(reservedState.ToString());
	}
}
