/*
 * Factory outline: Awake marks it as outline, Refresh loads the outline skeleton first, and
 * selection does nothing, so it never creates outlines itself.
 */
using UnityEngine;

public class OutlineFactoryDecorator : FactoryDecorator {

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
