/*
 * Drives a customer character's skeleton: it loads the character skeleton by type, follows mover
 * events to choose movement animations per direction, and re-sorts the renderer every frame. When
 * the character turns happy, a coroutine waits two seconds, plays the happiness animation, and on
 * its completion tells the customer to leave. Listeners are attached to both the character and its
 * CustomerMover, so Start must fetch the mover before the base Start adds listeners.
 */
using UnityEngine;
using System.Collections;

public class CustomerDecorator : MapElementDecorator {
		private CustomerCharacter customer {
				get { return owner as CustomerCharacter; }
		}
	
		private CustomerMover customerMover;
		private readonly int DELAY_TO_SHOW_HAPPINESS_ANIMATION = 2;

		protected override void Start ()
		{
				// Must run before base.Start, which calls AddOwnerListeners and subscribes to this
				// mover.
				customerMover = GetComponent<CustomerMover> ();
				base.Start ();
		}
	
		public override void Refresh ()
		{
				// Asset name is "char-" plus the owner's type string; Initialize(true) rebuilds
				// the skeleton before base Refresh sorts, resizes and flips it.
				skeletonAnimation.skeletonDataAsset = ResourceManager.GetSkeleton ("char-" + owner.typeString, ResourceManager.SkeletonType.world, false);
				skeletonAnimation.Initialize (true);
		
				base.Refresh ();
		}
	
		internal override void AddOwnerListeners ()
		{
				base.AddOwnerListeners ();
				customer.CharStateChange += Character_CharStateChangeHandler;
				customerMover.ChangeSituation += Mover_ChangeSituationHandler;
		}
	
		internal override void RemoveOwnerListeners ()
		{
				base.RemoveOwnerListeners ();
				customer.CharStateChange -= Character_CharStateChangeHandler;
		
				// Guards the case where Start never ran to fetch the mover.
				if (customerMover == null)
						return;
		
				customerMover.ChangeSituation -= Mover_ChangeSituationHandler;
		}
	
		private void Character_CharStateChangeHandler (Character sender, BuildingEvent.CharStateArgs args)
		{
		
				if (args.newState == Character.CharState.happy)
						StartCoroutine (ChangeToHappinesAnimationAfterSeconds (DELAY_TO_SHOW_HAPPINESS_ANIMATION));
		}
	
		IEnumerator ChangeToHappinesAnimationAfterSeconds (int delay)
		{
				yield return new WaitForSeconds (delay);
				skeletonAnimation.SetAnimation ("happiness", false, 0);
				// The completion handler removes itself once the happiness track completes.
				skeletonAnimation.state.Complete += AnimationState_CompleteHandler;
		}
	
		private void AnimationState_CompleteHandler (Spine.TrackEntry trackEntry)
		{
				// Completions of other animations are ignored, keeping the subscription until
				// happiness ends.
				if (trackEntry.animation.name == "happiness") {
						skeletonAnimation.state.Complete -= AnimationState_CompleteHandler;
						customer.Leave ();
				}
		}
	
	
		private void Mover_ChangeSituationHandler (CharacterMover sender, BuildingEvent.CharMoveArgs args)
		{
		
				string currentDirection = string.Empty;
		
				// back reuses the right animation and other directions keep their own names; FlipX
				// then mirrors left and back, e.g. walking back plays walk-right mirrored.
				if (args.direction == CharacterMover.Directions.left)
						currentDirection = CharacterMover.Directions.left.ToString ();
				else if (args.direction == CharacterMover.Directions.back)
						currentDirection = CharacterMover.Directions.right.ToString ();
				else
						currentDirection = args.direction.ToString ();
		
				skeletonAnimation.skeleton.FlipX = args.direction == CharacterMover.Directions.left || args.direction == CharacterMover.Directions.back;
		
		
		
		
		
				// Only walk loops; any other movement plays once.
				skeletonAnimation.SetAnimation (
						args.movement + "-" + currentDirection,
						args.movement == CharacterMover.MoveState.walk,
						0);
		
		}
	
		void LateUpdate ()
		{
				SortOrder ();
		}

		int order;
		/// <summary>
		/// Layer comes from world x minus z times four, e.g. x 3.2 and z 1.0 give 8 and "Layer8";
		/// the cached order means the renderer is touched only when the value changes, and
		/// displaced is ignored.
		/// </summary>
		protected override void SortOrder (bool displaced = false)
		{
				int newLayerOrder = (int)((_transform.position.x - _transform.position.z) * 4);
				if( order == newLayerOrder ) return;
				order = newLayerOrder;
				
				if (skeletonAnimation == null)
						return;
		
				skeletonAnimation.GetComponent<Renderer>().sortingLayerName = "Layer"+order;
		}
}
