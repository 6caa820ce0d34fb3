/*
 * Pops a reward icon from zero scale up to full size at the screen centre. Once it lands, it plays
 * a sound and waits for a tap or 2.5 seconds, whichever comes first, before handing off to the
 * inherited Throw.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : AchievedItem {	

	// CONSTRUCTOR
	// ----------------------------------------------------------




	// EVENT HANDLERS
	// ----------------------------------------------------------



	// PUBLIC INTERFACE
	// ----------------------------------------------------------
	public override void Create(Resource.Type type, int quantity, Vector3 source, float duration, float delay, Vector3 start = default(Vector3), Color color = default(Color), bool is3D = false) {

		// Does its own lookup instead of the base setup, finding the icon on a child named
		// "Image". No Shadow or Outline is fetched, so SetAlpha skips the label glow.
		if(!initialized) {
			__icon2D = _transform.Find("Image").GetComponent<Image>();
			__label2D = GetComponentInChildren<Text>();
			this.is3D = false;
			initialized = true;
		}
		SetItemProperties(type, source, GUIUtils.GetDestination(type).position, quantity, ResourceManager.GetSprite(type.ToString().Replace("_", string.Empty), ResourceManager.AtlasName.gui), duration, delay);

		_transform.localScale = Vector3.zero;

		// Only the scale tween carries the completion callback, so OnRewardAppearComplete fires
		// once, after delay plus duration, when the matching move has also ended.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", duration, "delay", delay, "easeType", iTween.EaseType.easeOutBack, "oncomplete", "OnRewardAppearComplete", "oncompletetarget", gameObject));
		iTween.MoveTo(gameObject, iTween.Hash("x", Screen.width / 2, "y", Screen.height / 2, "time", duration, "delay", delay, "easeType", iTween.EaseType.easeOutBack));
	}

	void OnRewardAppearComplete() {
		_soundManager.Play("reward", ResourceManager.AudioType.others, 0.8f);

		GetComponent<Button>().onClick.AddListener(HandleOnClick);
		Invoke ("Throw", 2.5f);
	}

	void HandleOnClick() {
		GetComponent<Animator>().SetFloat("shine_off", 1);
		Throw ();
	}

	/// <summary>
	/// Cancelling the pending Invoke and removing the click listener means only the first of tap or
	/// timer throws.
	/// </summary>
	protected override void Throw() {

		// Stop all coroutines.
		CancelInvoke("Throw");
		GetComponent<Button>().onClick.RemoveAllListeners();

		// Because of OnComplete functions we need to stop the animation seperately.
		iTween.Stop(gameObject);

		// Do base functionality.
		base.Throw();
	}
}
