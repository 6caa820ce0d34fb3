/*
 * Shows a building's body skeleton. The skin follows the building level, and each state change
 * resets the vertical offset and the idle animation. A movable building in the preview state
 * pulses its transparency through an iTween ping-pong loop that reports to iTween_updateCallback.
 */
using UnityEngine;

public class BodyDecorator : BuildingDecorator
{
	protected override void Start()
	{
		// Buildings without a body skip all setup, including base.Start.
		if (building.assetRules.hasBody)
		{
			if (building.isStationary)
			{
				Building_SelectHandler(building, new BuildingEvent.SelectEventArgs(building.selected, building.isStationary));
			}
			base.Start();
		}
	}

	public override void Refresh()
	{
		ChangeSkin("skin-" + building.assetRules.GetSkin(building.level));
		ChangeState(building.state);
		base.Refresh();
	}

	protected override void ChangeState(Building.State newState)
	{
		// Any state other than preview stops the pulsing tween and restores full opacity.
		if (newState != Building.State.preview)
		{
			iTween.Stop(base.gameObject);
			skeletonAnimation.skeleton.A = 1f;
		}
		if (newState == Building.State.opening)
		{
			ChangeSkin("skin-" + building.assetRules.GetSkin(building.level));
		}
		// Resets the local vertical offset to zero before the new animation starts.
		skeletonAnimation.transform.localPosition = new Vector3(skeletonAnimation.transform.localPosition.x, 0f, skeletonAnimation.transform.localPosition.z);
		ResetAnimation();
		reservedState = newState;
	}

	protected virtual void ResetAnimation()
	{
		if (building.assetRules.hasIdleAnimation)
		{
			// The idle animation loops only in the normal state.
			skeletonAnimation.SetAnimation("idle", building.state == Building.State.normal);
		}
	}

	protected override void Select(bool isSelected, bool isLong)
	{
		base.Select(isSelected, isLong);
		if (isSelected)
		{
			Punch();
		}
		if (building.assetRules.movable && building.state == Building.State.preview)
		{
			// The value runs 0 to 1 and back over one second each way; the callback maps it to
			// alpha 0.5..1.
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", 1, "time", 1, "looptype", iTween.LoopType.pingPong, "onupdate", "iTween_updateCallback"));
		}
	}

	private void iTween_updateCallback(float alpha)
	{
		skeletonAnimation.InvokeUpdate(true, 0.05f);
		skeletonAnimation.skeleton.A = alpha / 2f + 0.5f;
	}
}
