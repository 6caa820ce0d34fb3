/*
 * Animates a factory body according to its working state and manages a selection outline. Start
 * proceeds only when the building is a Factory2 whose asset rules include a body, then subscribes
 * to working-state changes that reset the animation. On a short selection, an
 * OutlineFactoryDecorator created on first need is parented to this object and refreshed, and
 * hidden again on deselection.
 */
using UnityEngine;

public class FactoryDecorator : BodyDecorator {
		OutlineFactoryDecorator outlineFactory;
		
		public Factory2 factory {
				get { return building as Factory2; }
		}

		protected override void Start ()
		{
				if (factory == null || factory.assetRules.hasBody == false)
						return;
		
				base.Start ();
				factory.WorkingStateChange += Factory_WorkingStateChangeHandler;
		}

		public override void Refresh ()
		{
				base.Refresh ();
				ResetAnimation ();
		}
	
		private void Factory_WorkingStateChangeHandler (Factory2 sender, FactoryEvent.FactoryStateArgs args)
		{
				ResetAnimation ();
		}

		protected override void ResetAnimation ()
		{
				// Buildings that are not active show a single idle pass.
				if (building.state != Building.State.active) {
						skeletonAnimation.SetAnimation ("idle", false, 0);
						return;
				}

			// Factories with more than one queue use only busy-versus-idle art; single-queue ones
			// name the animation after the working state. Looping needs idle animations allowed
			// and the factory not selected.
			if(factory.maxQueues>1)
				skeletonAnimation.SetAnimation (factory.workingState == FactoryProduct.State.busy ? "working" : "idle",
			                                factory.assetRules.hasIdleAnimation && !factory.selected);
			else
				skeletonAnimation.SetAnimation(factory.workingState.ToString(),
			                                       factory.assetRules.hasIdleAnimation && !factory.selected);
			
		}
	
		protected override void Select (bool isSelected, bool isLong)
		{
				// The exact-type check skips outline handling for every subclass.
				if (isLong == false && GetType () == typeof(FactoryDecorator)) {
						if (outlineFactory == null) {
								GameObject go = ResourceManager.InstantiatePrefab ("_OutlineFactoryPrefab", ResourceManager.PrefabType.buildings, true);
								outlineFactory = go.GetComponent<OutlineFactoryDecorator> ();
						}
				
						if (isSelected && AppController.MAP_VISIT == false) {
								outlineFactory.gameObject.SetActive (true);
								outlineFactory.ChangeOwner (building);
								outlineFactory._transform.SetParent (_transform, false);
								outlineFactory.Refresh ();

								Refresh ();
						} else {

								// Hides the outline only while it is still a child of this object.
								if (outlineFactory._transform.parent == _transform)
										outlineFactory.gameObject.SetActive (false);

								ResetAnimation ();
						}
				}

				base.Select (isSelected, isLong);
		}
}
