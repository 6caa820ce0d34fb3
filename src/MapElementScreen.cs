/*
 * Screen for a selected map element: Set moves the Move subscription from the previous building to
 * the new one, deselects a replaced building, centres the camera on the element in in-place
 * overlay mode and refreshes its contents. When a building begins to move, the screen pops.
 * Upgrade goes through a requirements popup, and accepting it upgrades the building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapElementScreen : BaseScreen
{
	public BuildingHeader header;

	protected bool hideOnMove = true;

	public override void Set(ScreenArgs args = null)
	{
		// Runs before base.Set, so the subscription is removed from the building that is still
		// current.
		RemoveListeners();

		Building oldBuilding = building;
		base.Set(args);

		// Reopening on the same building keeps it selected.
		if (oldBuilding != null && oldBuilding != building)
			oldBuilding.DeSelect();

		if (mapElement != null && overlayMode == OverlayMode.inPlace)
			_cameraPan.Moveto(_tileManager2.GetCenterPosition(mapElement._transform.position, mapElement.size) + _tileManager2.tilesData.mapOffset);

		if (building != null)
		{
			building.Move += Building_MoveHandler;
			if (header != null) header.SetBuilding(building);
		}

		RefershElements();
	}

	protected virtual void RemoveListeners()
	{
		if (building != null)
			building.Move -= Building_MoveHandler;
	}

	void Building_MoveHandler(MapElement sender, BuildingEvent.MoveEventArgs args)
	{
		if (hideOnMove)
		{
			// Unsubscribes at the first move event, so only that event can pop the screen.
			building.Move -= Building_MoveHandler;
			if (args.isBegin)
				_navigator.Pop();
		}
	}
	
	public override void Closed()
	{
		RemoveListeners();
	}

	public virtual void Upgrade(string title, string message, string buttonText)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["overlayEnabled"] = true;
		data["title"] = title;
		data["message"] = message;
		data["buttonText"] = buttonText;
		data["requirements"] = building.upgradeRequirements;

		ConfirmRequirementsPopup popup = (ConfirmRequirementsPopup)_popupManager.Add(PopupManager.PopupType.confirmRequirements, data);
		popup.OnAccept += ConfirmRequirementsPopup_AcceptHandler;
	}

	void ConfirmRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args = null)
	{
		sender.OnAccept -= ConfirmRequirementsPopup_AcceptHandler;
		building.Upgrade((int)args.data);
		ShowUpgradeAppearance();
	}

	protected virtual void ShowUpgradeAppearance()
	{
		GUIAnimator.Reduce(building.upgradeRequirements, building._transform.position, 1);
	}
	
	/// <summary>
	/// Returns payload by direct cast, else by Convert.ChangeType; on any exception it logs and
	/// returns default(T).
	/// </summary>
	public T GetOwner<T>()
	{
		T ret = default(T);

		try
		{
			if (payload is T)
				ret = (T)(object)payload;
			else
				ret = (T)Convert.ChangeType(payload, typeof(T));
		}
		catch (Exception e)
		{
			Debug.LogError(e + "  Couldn't find owner of type: " + typeof(T));
		}

		return ret;
	}

	internal virtual MapElement mapElement { get { return owner; } }
	/// <summary>
	/// Null when the owner is not a Building.
	/// </summary>
	internal virtual Building building { get { return owner as Building; } }
}
