/*
 * Body decorator that reloads the skeleton for the building's type, respecting isOutline, before
 * each base Refresh.
 */
using UnityEngine;

public class OtherDecorator : BodyDecorator {
	
	public override void Refresh() {
		skeletonAnimation.skeletonDataAsset = ResourceManager.GetSkeleton(building.typeString, ResourceManager.SkeletonType.world, isOutline);
		skeletonAnimation.Initialize(true);
		base.Refresh();		
	}
}
