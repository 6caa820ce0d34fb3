/*
 * Outline version of the extension decorator; Awake sets isOutline, so each Refresh reloads the
 * skeleton in its outline form.
 */
using UnityEngine;

public class OutlineExtensionDecorator : ExtensionDecorator {

		void Awake ()
		{
				isOutline = true;
		}

		public override void Refresh ()
		{
				skeletonAnimation.skeletonDataAsset = ResourceManager.GetSkeleton (building.typeString,
		                                                                  ResourceManager.SkeletonType.world,
		                                                                  isOutline);
				skeletonAnimation.Initialize (true);
		
				base.Refresh ();
		}
}
