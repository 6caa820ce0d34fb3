/*
 * Base for components that draw a map element with a Spine skeleton and keep it in step with its
 * owner. Start subscribes to the owner, refreshes (sort, resize, flip from the variation) and
 * records the transform as the rest scale and position that Punch returns to. ChangeOwner moves
 * subscriptions from the old owner to the new one, and OnDestroy removes them. Subclasses override
 * the virtual hooks to add listeners, choose skins and set sorting.
 */
using UnityEngine;

public class MapElementDecorator : NorletraObject {

	public	MapElement owner;

  public	FixedSkeletonAnimation skeletonAnimation;
	
	protected	Vector3 reservedScale {
		get {
			// A zero vector counts as unset, so the first read captures the current scale.
			if(_reservedScale == default(Vector3)) _reservedScale = _transform.localScale;
			return _reservedScale;
		}
		set { _reservedScale = value; }
	}

	protected Vector3 reservedPosition
	{
		get{
			if(_reservedPosition == default(Vector3))
				_reservedPosition = _transform.position;
			return _reservedPosition;
		}
		set{
			_reservedPosition=value;
		}
	}

	private Vector3 _reservedScale;
	private Vector3 _reservedPosition;

	#region standard methods
	
	/// <summary>
	/// Restores the recorded rest transform so repeated punches don't build up offsets.
	/// </summary>
	public void ResetTransform() {
		_transform.position = reservedPosition;
		_transform.localScale = reservedScale;
    }
	
	protected virtual void Start() {
		
		AddOwnerListeners();
	
		Refresh();
		
		reservedScale = _transform.localScale;
		reservedPosition = _transform.position;
	}

	internal virtual void AddOwnerListeners()
	{
		owner.Selected += Building_SelectHandler;
	}

	internal virtual void RemoveOwnerListeners()
	{
		owner.Selected -= Building_SelectHandler;
	}

	public virtual void Refresh() {
		SortOrder(owner.isStationary);
		Resize();
		// A variation whose last digit is 1 flips the skeleton, e.g. 21 flips and 20 does not.
		Flip(owner.variation % 10 == 1);
	}
	
	
	protected void Building_SelectHandler(MapElement sender, BuildingEvent.SelectEventArgs args) {
		Select(args.isSelected, args.isLong);
	}	

	protected virtual void Select(bool isSelected,bool isLong){

		// Only movable elements re-sort on selection; a long selection puts them on the Displaced
		// layer.
		if(owner.assetRules!=null
			&& owner.assetRules.movable)
			SortOrder(isLong && isSelected);

	}
	
	protected virtual void Punch()
	{
		ResetTransform();
		// Stops a running punch before starting a new one from the restored transform.
		iTween.Stop(gameObject, "punch");
		iTween.PunchPosition(gameObject, iTween.Hash("y", 0.05f, "time", 0.5f,  "easetype", iTween.EaseType.easeInSine, "isLocal", true));
		iTween.PunchScale(gameObject, iTween.Hash("x", 0.1f, "y", 0.1f,  "time", 0.5f, "easetype",iTween.EaseType.easeInSine));
	}
	
	protected virtual void Building_VariationChangeHandler(MapElement sender, BuildingEvent.VariationChangeEventArgs args) {
		Flip(args.variation % 10 == 1);
	}
	
	protected virtual void Flip(bool flip){
		
		if(skeletonAnimation == null || skeletonAnimation.skeleton == null) return;
		
		skeletonAnimation.skeleton.FlipX = flip;
		skeletonAnimation.InvokeUpdate(false, 1.0f);
	}

	protected virtual void Resize() {
	}
	
	
	protected virtual void ChangeSkin(string skinName) {
		
		skeletonAnimation.skeleton.SetSkin(skinName);
		skeletonAnimation.skeleton.SetToSetupPose();
		skeletonAnimation.InvokeUpdate(false, 0.05f);
		
	}
	
	protected virtual void SortOrder(bool displaced = false) {
		
		if(skeletonAnimation==null) return;
		
		// Layer name comes from x minus z times four, e.g. position (2.5, 0, 1) gives Layer6;
		// displaced uses the Displaced layer instead.
		int newLayerOrder=(int)((_transform.position.x - _transform.position.z)*4);
		string sortingLayerName="Layer"+newLayerOrder;
		
		    skeletonAnimation.GetComponent<Renderer>().sortingLayerName = (displaced? "Displaced": sortingLayerName) ;
	
	}

	#endregion

	internal void ChangeOwner(MapElement owner) {
		
		// Unsubscribes from the previous owner first so its events stop reaching this decorator.
		if(this.owner != null) RemoveOwnerListeners();
		this.owner = owner;
		AddOwnerListeners();
	}

	protected virtual void OnDestroy(){
		RemoveOwnerListeners();
	}

}
