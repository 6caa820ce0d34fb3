/*
 * Renders a building extension: Start loads the skeleton by building type, subscribes to selection
 * and state events, and applies the current state. While the state is opening or
 * underConstruction, a child CoverExtensionDecorator created on first need is shown and refreshed;
 * during opening the extension's own mesh is hidden. ShowAnimation plays a one-shot animation and
 * blocks repeats for eight seconds until StopAnimation returns to a looping idle.
 */
using UnityEngine;

public class ExtensionDecorator : BuildingDecorator {
		OutlineExtensionDecorator outline;
		CoverExtensionDecorator cover;

		protected override void Start() {
				skeletonAnimation.skeletonDataAsset = ResourceManager.GetSkeleton(building.typeString, 
																				  ResourceManager.SkeletonType.world, 
																				  false);
				skeletonAnimation.Initialize(true);

				Refresh();	
	
		
				building.Selected += Building_SelectHandler;
				building.StateChanged += Building_StateChangedHandler;
				ChangeState(building.state);
		}
		
	
		protected override void ChangeState(Building.State newState) {
	
				  // Same state twice is ignored; reservedState is updated only at the end, after
				  // the cover is handled.
				  if(reservedState == newState) return;
	
				bool needsCover = newState == Building.State.opening || newState == Building.State.underConstruction;
				// Mesh is hidden only in opening; underConstruction keeps it visible under the
				// cover.
				skeletonAnimation.GetComponent<MeshRenderer>().enabled = !(newState == Building.State.opening);
		
				if(needsCover) {

						if(cover == null){
								GameObject go = ResourceManager.InstantiatePrefab("_CoverExtensionPrefab",ResourceManager.PrefabType.buildings,false);
								cover = go.GetComponent<CoverExtensionDecorator>();
								cover._transform.SetParent(_transform, false);
						}
				
						cover.gameObject.SetActive(true);
						// Reassigning the owner rebinds the cover's listeners, and its Refresh
						// then picks the skin from the current state.
						cover.ChangeOwner(building);
						cover.Refresh();

				} else {
						if(cover != null) cover.gameObject.SetActive(false);
				}

				reservedState = newState;
		}

		protected override void Select(bool isSelected,bool isLong)
		{
				if(isSelected)
						Punch();
				
				SortOrder ();
		}
	
		bool hasAnimation = false;
		public void ShowAnimation()
		{
				if(hasAnimation == true)
						return;
				
				skeletonAnimation.SetAnimation("squirrel",false,0);	
				hasAnimation = true;
				// Invoke calls StopAnimation by name after 8 seconds, which clears hasAnimation.
				Invoke("StopAnimation",8);
		}
		
		void StopAnimation()
		{
				hasAnimation = false;
				skeletonAnimation.SetAnimation("idle",true,0);	
		}
}
