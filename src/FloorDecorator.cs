/*
 * Draws the floor beneath a building, choosing a floor skin from the building's variant and
 * footprint. Start hides the skeleton and stops when asset rules say there is no floor; otherwise
 * the base Start adds listeners, including variation changes, and refreshes. Resize and variation
 * changes both go through UpdateFloor, and sorting sets a numeric sortingOrder rather than a named
 * layer.
 */
using UnityEngine;

public class FloorDecorator : BuildingDecorator {
    protected override void Start() {
        if(building.assetRules.hasFloor == false){
            if(skeletonAnimation!=null)
                skeletonAnimation.gameObject.SetActive(false);
            return;
        }
        base.Start();
    }

    internal override void AddOwnerListeners() {

        building.VariationChange += Building_VariationChangeHandler;

        base.AddOwnerListeners();
    }

    internal override void RemoveOwnerListeners() {

        building.VariationChange -= Building_VariationChangeHandler;

        base.RemoveOwnerListeners();
    }

    protected override void Resize() {
	
        UpdateFloor(building.buildingData.Variant);
    }

	private void UpdateFloor(int variant) {
	
		if(skeletonAnimation == null) return;
		
		int type = 1;
	
		// Variants below 10 take the first configured floor type; otherwise the tens digit selects
		// it, e.g. variant 231 gives floor(23.1) = 23 and 23 % 10 = 3.
		if(variant < 10) {
			type = building.assetRules.floorTypes[0];
		} else {
			type = (int)System.Math.Floor((double)variant / 10) % 10;
		}


		skeletonAnimation.gameObject.SetActive(type != (int)BuildingsRules.FloorType.none);	
		if(type == (int)BuildingsRules.FloorType.none) return;

        if(!building.isStationary || Building.EDIT_MODE) {
            skeletonAnimation.gameObject.SetActive(true);
        }

		// Footprint is clamped to 1..5 per axis, e.g. a 7x3 building uses the skin suffix 5x3.
		int x = Mathf.Clamp(building.size.x,1,5);
		int z = Mathf.Clamp(building.size.z,1,5);
		skeletonAnimation.skeleton.SetSkin(((BuildingsRules.FloorType)type).ToString() + "-" + x + "x" + z);
		skeletonAnimation.skeleton.SetSlotsToSetupPose();
	}

	protected override void Building_VariationChangeHandler(MapElement sender, BuildingEvent.VariationChangeEventArgs args)
	{
		base.Building_VariationChangeHandler(sender, args);
		UpdateFloor(args.variation);
	}

	protected override void SortOrder (bool displaced = false)
	{
		// Same x minus z times four formula as the base, applied as sortingOrder; displaced is
		// ignored.
		int newLayerOrder = (int)((_transform.position.x - _transform.position.z) * 4);
		
		if (skeletonAnimation != null) {
			skeletonAnimation.GetComponent<Renderer>().sortingOrder = newLayerOrder;
			}
	}
}
