using UnityEngine;

public class CharacterTouchHandler : TileTouchHandler {

    protected override void InputManager_EndedHandler (object sender, InputEvent.TouchEventArgs args)
	{
		// Unsubscribed before any early return, so drag tracking stops whenever the touch ends.
		_inputManager.Moved -= InputManager_MovedHandler;
		// if a tile is being done with par build action => do not handle the touch event
		if (TileTouchHandler.PREVIEWED_ELEMENT != null || Building.EDIT_MODE)
			return;
		// Ignore touches that end on the GUI or on a different finger from the one reserved at
		// touch start.
		if (args.hitRaycastOnGUI || reservedTouchId != args.id)
			return;
		if (!_cameraPan.HasRaycastHit(args.inputPosition) || _cameraPan.raycastHit.transform != _transform)
			return;
		if (tileTouchBegan == null)
			return;
		_sceneManager.DispatchEarthTouch(false);
		GetComponentInParent<Character>().Select(false);
	}
}
