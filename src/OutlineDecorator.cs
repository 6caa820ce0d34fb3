/*
 * Outline for residency buildings: marks itself as outline in Awake, loads the outline skeleton on
 * every Refresh, and ignores selection.
 */
using UnityEngine;

public class OutlineDecorator : ResidencyDecorator {
		
		void Awake() {
				isOutline = true;
		}

		public override void Refresh() {
	
				skeletonAnimation.skeletonDataAsset = ResourceManager.GetSkeleton(building.typeString, 
						ResourceManager.SkeletonType.world, 
						isOutline);
				skeletonAnimation.Initialize(true);

				base.Refresh();
		}

		protected override void Select(bool isSelected, bool isLong){

			}
}
