/*
 * Provides the base for screens. Open clears the transition flag and calls Set, which stores the
 * owner and payload from the arguments. The push and pop callbacks mark the transition as
 * complete. Pop also restores the reserved position, calls Closed and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseScreen : NorletraObject, IScreen {

	public enum OverlayMode {gradient, solid, none, inPlace};

	public OverlayMode overlayMode = OverlayMode.solid;
	internal bool opened;
	internal bool transitionCompleted;
	internal MapElement owner;
	internal Dictionary<string, object> payload;
	internal Vector2 ownerPosOffset = Vector3.zero;
	internal Vector3 reservedPosition = Vector3.zero;
	internal Navigator.ScreenType type;

	public virtual void Open (ScreenArgs args = null)
	{
		transitionCompleted = false;
		Set(args);
	}
	
	public virtual void Set(ScreenArgs args = null)
	{
		// Null args keep the previous owner and payload.
		if (args == null)
			return;
		
		owner = args.owner;
        payload = args.payload;
    }

    protected virtual void RefershElements()
    {
    }

	protected virtual void OnPushTransitionCompleted()
	{
		transitionCompleted = true;
	}

    protected virtual void OnPopTransitionCompleted()
	{
		transitionCompleted = true;
        _transform.position = reservedPosition;
		Closed();
		gameObject.SetActive(false);
	}

	public void Close()
	{
		// Closing goes through the navigator's overlay-click path rather than popping directly.
		_navigator.OverlayClicked();
	}

	internal virtual void StartClosing()
	{
		transitionCompleted = false;
	}

	public virtual void Closed()
	{
	}
}
