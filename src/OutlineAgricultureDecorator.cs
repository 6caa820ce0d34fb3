/*
 * Outline variant of the agriculture decorator: Awake sets isOutline, Refresh reloads the outline
 * skeleton, and selection is ignored.
 */
using UnityEngine;

public class OutlineAgricultureDecorator : AgricultureDecorator {
		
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
	
		protected override void Select(bool isSelected, bool isLong)
		{
		}
	
		/// <summary>
		/// Detaches the producer time listener; does nothing without a factory or producer.
		/// </summary>
		internal void Stop ()
		{
				if (factory != null && factory.producer != null) {
						factory.producer.TimeChange -= Producer_TimeChangeHandler;
				}
		}
}
