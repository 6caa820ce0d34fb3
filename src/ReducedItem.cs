using UnityEngine;

/// <summary>
/// Cost icon: starts above the counter, shrinks and flies into the given source point, showing a
/// minus amount.
/// </summary>
public class ReducedItem : FloatingItem {
	// VARIABLES
	// ----------------------------------------------------------
	internal Vector3 sourceScale;
	/// <summary>
	/// Scale reached at the end of the shrink; sourceScale is applied at start, so both must be set
	/// before Create.
	/// </summary>
	internal Vector3 finalScale;
	/// <summary>
	/// When true the label reads like "- 25"; when false just "25".
	/// </summary>
	internal bool showMines = true;
	

	// CONSTRUCTOR
	// ----------------------------------------------------------


	
	// EVENT HANDLERS
	// ----------------------------------------------------------



	// PUBLIC INTERFACE
	// ----------------------------------------------------------
	public override void Create(Resource.Type type, int quantity, Vector3 source, float duration, float delay, Vector3 start = default(Vector3), Color color = default(Color), bool is3D = false) {

		// Place the item in the final destination.
		base.Create(type, quantity, source, duration, delay, start, color, is3D);

		// Lift in world units for 3D and in pixels for 2D.
		float offset = is3D ? 0.5f : 80;
		// Source and destination are swapped on purpose: the icon starts at start, or above
		// source, and travels to source.
		Vector3 finalPosition = start != default(Vector3) ? start : (is3D ? source : new Vector3(source.x, source.y + offset, 0));
		// Runs the property setup a second time to overwrite the positions base.Create set from
		// GUIUtils.
		SetItemProperties(type, finalPosition, source, quantity, ResourceManager.GetSprite(type.ToString().Replace("_", string.Empty), ResourceManager.AtlasName.gui), duration, delay);
		_transform.localScale = sourceScale;

		// Apply offset.
		if(is3D)
			_transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y + offset, _transform.localPosition.z);

		// Invoke the start method.
		Invoke("StartReduceAnimation", delay);
	}



	// Handles the reduce animation of the item.
	void StartReduceAnimation() {
		// Play the floating animation from the source to the destination.

		// Play reduce animation.
		iTween.ScaleTo(gameObject, iTween.Hash("x", finalScale.x, "y", finalScale.y, "time", duration, "easeType", iTween.EaseType.easeOutSine));

		// Play move animation.
		iTween.MoveTo(gameObject, iTween.Hash("x", destination.x, "y", destination.y, "z", destination.z, "time", duration, "easeType", iTween.EaseType.easeOutSine));
		// Removal is timed to the tween length so the item returns to the pool as the motion ends.
		Invoke("Remove", duration);
	}



	// Handles setting all items properties.
	protected override void SetItemProperties(Resource.Type type, Vector3 source, Vector3 destination, int quantity, Sprite sprite, float duration, float delay) {
		base.SetItemProperties(type, source, destination, quantity, sprite, duration, delay);
		// Overrides the label the base left empty; the base still hides it for quantities of one
		// or less.
		label = (showMines ? "- " : string.Empty) + quantity;
	}
}
