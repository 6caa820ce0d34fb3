/*
 * Unity UI button with a method that turns interaction back on.
 */
using UnityEngine;

public class AnimatedButton : UnityEngine.UI.Button {

	void OkButtonAnimationCompleted() {
		
		interactable = true;
	}
}
