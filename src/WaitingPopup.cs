/*
 * A popup that shows a message taken from its bundle, plus a waiting image that can pulse. Open
 * calls base.Open first, and the bundle is read after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingPopup : BasePopup {

	public override void Open (object data = null) {
		base.Open(data);
		// Without a "message" key, messageString keeps its earlier value or its empty start.
		if (bundle.ContainsKey("message")) {
			messageString = bundle["message"] as string;
		}
		messageText.SetText(true, messageString);
	}

	public TextLocalization messageText;
	public GameObject waitingImage;

	protected string messageString = string.Empty;

	void SetActiveWaiting (bool active) {
		if (active) {
			waitingImage.gameObject.SetActive(true);
			// Resetting the scale to 1 makes each start pulse between full size and 0.8, 0.4
			// seconds each way.
			waitingImage.transform.localScale = new Vector3(1f, 1f, 1f);
			iTween.ScaleTo(waitingImage.gameObject, iTween.Hash(
				"x", 0.8f,
				"y", 0.8f,
				"time", 0.4f,
				"easetype", iTween.EaseType.easeInOutCubic,
				"looptype", iTween.LoopType.pingPong
			));
		}
		else {
			iTween.Stop(waitingImage.gameObject);
			waitingImage.gameObject.SetActive(false);
		}
	}

}
