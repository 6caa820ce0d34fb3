/*
 * Animates a resource item that bursts out from its spawn point, scatters to a random spot, then
 * flies to its destination, updates the player's GUI for its resource type and removes itself.
 * Create shrinks and hides the item, and StartAnimation must be called afterwards to run Throw.
 * Throw chains to OnThrowComplete and then OnCollectComplete through iTween callbacks named as
 * strings. X and y are driven by separate ValueTo tweens, so each axis eases on its own.
 */
using System;
using UnityEngine;

public class ExplodeItem : FloatingItem
{
	#region --- Setup ---

	public override void Create (Resource.Type type, int quantity, Vector3 source, float duration, float delay, Vector3 start = default(Vector3), Color color = default(Color), bool is3D = false)
	{
		base.Create (type, quantity, source, duration, delay, start, color, is3D);

		// Starts small and fully transparent, so nothing shows until Throw sets alpha to 1 and
		// scale to 0.75.
		_transform.localScale = new Vector3 (0.2f, 0.2f, 1);
		SetAlpha (0f);
	}

	public void StartAnimation ()
	{
		Throw ();
	}

	protected override void SetItemProperties (Resource.Type type, Vector3 source, Vector3 destination, int quantity, Sprite sprite, float duration, float delay)
	{
		base.SetItemProperties (type, source, destination, quantity, sprite, duration, delay);

		// A quantity of 1 keeps whatever label the base class set; a quantity of 25 becomes "+ "
		// followed by 25 in localized digits.
		if(quantity > 1) {
			label = "+ " + _localization.GetNumbers(quantity);
		}
	}

	#endregion

	#region --- Animations ---
	protected virtual void Throw ()
	{
		SetAlpha (1);

		gameObject.transform.localScale = new Vector3 (0.75f, 0.75f, 0.75f);

		// Each axis aims at a random point: the distance to the destination times a factor in [-1,
		// 1]; for example x = 0, destination 10 and factor -0.5 land at -5.
		iTween.ValueTo(gameObject, iTween.Hash ("delay", duration/10, "from", _transform.position.x, "to", _transform.position.x + (destination.x - _transform.position.x) * UnityEngine.Random.Range (-1f, 1f),
			"time", duration, "onupdate", "UpdateXFromValue", "easeType", iTween.EaseType.easeOutExpo));
		// Only this y tween has an oncomplete, so OnThrowComplete fires once; both tweens share
		// delay and time, so they end together.
		iTween.ValueTo(gameObject, iTween.Hash ("delay", duration/10, "from", _transform.position.y, "to", _transform.position.y + (destination.y - _transform.position.y) * UnityEngine.Random.Range (-1f, 1f),
			"time", duration, "onupdate", "UpdateYFromValue", "oncomplete", "OnThrowComplete",  "easeType", iTween.EaseType.easeOutExpo));

		_soundManager.Play ("order-done", ResourceManager.AudioType.others, 1, false);
	}

	void OnThrowComplete() {
		// One random stagger of up to half the duration is shared by all three tweens below, so
		// scale, y move and x value start together.
		float delay = UnityEngine.Random.Range (0, duration / 2);

		iTween.ScaleTo(gameObject, iTween.Hash ("delay", delay, "x", 0.2f, "y", 0.2f, "time", duration/2, "easeType", iTween.EaseType.easeInSine, "oncomplete", "OnCollectComplete"));
		iTween.MoveTo(gameObject, iTween.Hash ("delay", delay, "y", destination.y,  "time", duration/2, "easeType", iTween.EaseType.easeInSine));

		_soundManager.Play ("coin", ResourceManager.AudioType.others, 0.8f, false);
		// X travels through ValueTo because the MoveTo above moves only y; UpdateXFromValue keeps
		// the current y.
		iTween.ValueTo(gameObject, iTween.Hash ("delay", delay, "from", _transform.position.x, "to", destination.x,
			"time", duration/2,  "onupdate", "UpdateXFromValue", "easeType", iTween.EaseType.easeOutSine));
	}

	private void UpdateXFromValue(float newValue)
	{
		// Assigning a Vector2 converts it to a Vector3 with z set to 0, so any z position is
		// dropped on each update.
		_transform.position = new Vector2(newValue, _transform.position.y);
	}

	private void UpdateYFromValue(float newValue)
	{
		_transform.position = new Vector2(_transform.position.x, newValue);
	}

	/// <summary>
	/// Called when the ScaleTo finishes; the GUI is updated before the item removes itself.
	/// </summary>
	void OnCollectComplete() {
		Player.instance.UpdateAppropriateGUI (type, true);
		Remove ();
	}

	#endregion
}
