/*
 * Shows a construction cover over a building while its state is opening or underConstruction, and
 * plays a celebration particle when the building leaves the opening state. ChangeState compares
 * the new state with reservedState, creates the cover skeleton on first need through
 * InstantiatePrefab, toggles it, and picks an animation named from the state and the clamped
 * footprint. The isActive flag gates skin, resize and sort-order calls, so they reach the base
 * class only while the cover is visible. Move re-evaluates visibility when a drag ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoverDecorator : BuildingDecorator {
		
		private bool needsCover;
		private bool isActive;
		private GameObject buildingParticle;
		protected override void Start ()
		{
				AddOwnerListeners();
			
				ChangeState(building.state);
	
		}

		public override void Refresh ()
		{
				//Cover does not refresh itself
		}
	
	
		protected override void ChangeState (Building.State newState)
		{

				// Repeated notifications of the same state do nothing, so the celebration particle
				// is not fired twice.
				if (reservedState == newState)
						return;

		// reservedState still holds the previous state here, so leaving opening for any other
		// state fires the particle.
		if(reservedState ==Building.State.opening)
			FireCelebrationParticle();
		
				// True when either the old or the new state uses a cover, so the cover is still
				// reached on the way out and can be hidden below.
				needsCover = newState == Building.State.opening || newState == Building.State.underConstruction ||
						reservedState == Building.State.opening || reservedState == Building.State.underConstruction;
				reservedState = newState;

				if (needsCover == false)
						return;
		
				InstantiatePrefab ();

		isActive = newState == Building.State.opening || newState == Building.State.underConstruction;		
		skeletonAnimation.gameObject.SetActive (isActive);
		
		if (isActive == false)
						return;

		// Footprint is clamped to 1..13 per axis, e.g. a 15x2 building under construction plays
		// underConstruction-15x2 clamped to underConstruction-13x2.
		int x = Mathf.Clamp (building.size.x, 1, 13);
		int z = Mathf.Clamp (building.size.z, 1, 13);
		 
		skeletonAnimation.SetAnimation (newState +"-"+ x + "x" + z , false,0);	

		SortOrder ();

	
	
	}
	
	private void FireCelebrationParticle(){
		buildingParticle = ResourceManager.InstantiatePrefab("BuildingParticle",ResourceManager.PrefabType.others,false);
		buildingParticle.transform.SetParent(_transform,false);
		ParticleActivator particleActivator=buildingParticle.GetComponent<ParticleActivator>();
		particleActivator.OnEmissionFinished += CoverDecorator_OnEmissionFinishedHandler;
		particleActivator.StartParticleEmission();
	}

    /// <summary>
    /// Destroys the object held in buildingParticle, the most recently created particle, when
    /// emission finishes.
    /// </summary>
    private void CoverDecorator_OnEmissionFinishedHandler(ParticleActivator sender)
    {
        MonoBehaviour.Destroy(buildingParticle);
    }



    protected override void Move (Vector3 position, bool isBegin, bool isEnd, List<bool> grids)
		{
				// Nothing to move until ChangeState has created the cover.
				if (skeletonAnimation == null)
						return;
		
				// At drag end, isActive and the cover's visibility are recomputed from the
				// building's current state.
				if (isEnd)
						skeletonAnimation.gameObject.SetActive ((isActive = building.state == Building.State.opening || building.state == Building.State.underConstruction));

				SortOrder ();
				base.Move (position, isBegin, isEnd, grids);
		}

		
		private void InstantiatePrefab ()
		{ 
				// The cover is created once; later calls reuse the existing skeleton.
				if (skeletonAnimation != null)
						return;
		
				GameObject go = ResourceManager.InstantiatePrefab ("_CoversPrefab", ResourceManager.PrefabType.buildings, false);
				skeletonAnimation = go.GetComponent<FixedSkeletonAnimation> ();
		
				skeletonAnimation.transform.SetParent (_transform, false);
		
				skeletonAnimation.SetVisibled (true);
		}

		protected override void ChangeSkin (string skinName)
		{			
				if (isActive)
						base.ChangeSkin (skinName);
		}

		protected override void Resize ()
		{
				if (isActive)
						base.Resize ();
		}
	
		protected override void SortOrder (bool displaced = false)
		{			
				if (isActive)
						base.SortOrder (displaced);
		}
}
