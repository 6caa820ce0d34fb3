using UnityEngine;

public class MapElementTouchHandler : TileTouchHandler {

    public MapElement mapElement;

    protected override void InputManager_EndedHandler(object sender, InputEvent.TouchEventArgs args)
    {
        // Unsubscribed first, so the move handler is removed even when the touch is ignored below.
        _inputManager.Moved -= InputManager_MovedHandler;
        // if a tile is being done with par build action => do not handle the touch event
        if (PREVIEWED_ELEMENT != null || Building.EDIT_MODE)
            return;
        if (args.hitRaycastOnGUI || reservedTouchId != args.id)
            return;
        // Select only if the finger is released over this element's own transform, not over
        // another object.
        if (!_cameraPan.HasRaycastHit(args.inputPosition) || _cameraPan.raycastHit.transform != _transform)
            return;
        if (tileTouchBegan == null)
            return;
        _sceneManager.DispatchEarthTouch(false);
        mapElement.Select(false);
    }

}
