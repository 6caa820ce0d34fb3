/*
 * Runs the cooperative ship in the harbor. It starts with one ship built from the "CoopShipPrefab"
 * resource, and each time a ship switches to its leaving animation it adds a fresh one and
 * reapplies ship data. The go-to-ship button, the chat toast and a newly chosen ship all pan the
 * camera to the current ship. The first owner-listener event starts a one-shot chain: request the
 * current coop, then wait once for coop data to decide whether the ship plays its arrived
 * animation.
 */
using UnityEngine;

public class CoopShipMovementManager : ShipMovementManager
{
	public override void InitiateFirstShip()
	{
		CoopShipElement shipElement = InitCoopShipPrefab();

		// The instance goes into the list before SetShipsData so that data is applied to it.
		shipList.Add(shipElement);

		SetShipsData();
		
	}

	public override void AddListeners()
	{
		CoopShipDecorator.OwnerListenerAdded += CoopShipDecorator_OwnerListenerAddedHandler;
		CoopEventView.GoToShipButtonClicked += CoopEventView_GoToShipButtonClickedHandler;
		_coopManager.OnNewShipChoosed += _coopManager_OnNewShipChoosedHandler;
		TribeChatController.instance.ShipChooseToastClicked += Instance_ShipChooseToastClickedHandler;
	}

	private void _coopManager_OnNewShipChoosedHandler()
	{
		// When a navigator screen is open, one Pop closes it before the camera pans, so the ship
		// is not left behind a screen.
		if (_navigator.IsAnyScreenOpen())
		{
			_navigator.Pop();
		}
		CameraMoveToCurrentShipPosition();
	}

	private void Instance_ShipChooseToastClickedHandler(TribeChatController sender)
	{
		CameraMoveToCurrentShipPosition();
	}

	private void CoopShipDecorator_OwnerListenerAddedHandler(ShipDecorator sender)
	{
		// Removing the handler first makes this run once; later OwnerListenerAdded raises are
		// ignored.
		CoopShipDecorator.OwnerListenerAdded -= CoopShipDecorator_OwnerListenerAddedHandler;
		_coopManager.GetCurrentCoop();
		_coopManager.OnCoopDataUpdated += _coopManager_OnCoopDataUpdatedHanlder;
	}

	void _coopManager_OnCoopDataUpdatedHanlder()
	{
		// Also one-shot: only the first coop data update after the request is checked.
		_coopManager.OnCoopDataUpdated -= _coopManager_OnCoopDataUpdatedHanlder;
		// The ship shows as arrived only if all three hold: ship data exists, the ship is loading,
		// and cooperation is allowed.
		if (harbor.coopShip.shipData != null && harbor.coopShip.GetCurrentState() == Ship.State.haveShipLoading && CoopManager.instance.AllowedToCooperate())
		{
			CurrentShip.StateChange(ShipElement.AnimationState.arrived);
		}
	}

	private CoopShipElement InitCoopShipPrefab()
	{
		return ResourceManager.InstantiatePrefab("CoopShipPrefab", ResourceManager.PrefabType.buildings, false).GetComponent<CoopShipElement>();
	}

	public override void Ship_StateChangedHandler(ShipElement sender, ShipEvents.ShipElementStateChangeArgs args)
	{
		base.Ship_StateChangedHandler(sender, args);
		// A leaving ship is replaced right away, after the base handling, so the list always has a
		// next ship.
		if (args.newState == ShipElement.AnimationState.leaving)
		{
			shipList.Add(InitCoopShipPrefab());
			SetShipsData();
		}
	}

	private void CoopEventView_GoToShipButtonClickedHandler(CoopEventView sender)
	{
		CameraMoveToCurrentShipPosition();
	}

	public void CameraMoveToCurrentShipPosition()
	{
		_cameraPan.Moveto(CurrentShip._transform.position);
	}

	private void OnDestroy()
	{
		// Removing a handler that is no longer attached does nothing, so this is fine even after
		// the one-shot handler has removed itself.
		CoopShipDecorator.OwnerListenerAdded -= CoopShipDecorator_OwnerListenerAddedHandler;
		CoopEventView.GoToShipButtonClicked -= CoopEventView_GoToShipButtonClickedHandler;
		_coopManager.OnNewShipChoosed -= _coopManager_OnNewShipChoosedHandler;
		TribeChatController.instance.ShipChooseToastClicked -= Instance_ShipChooseToastClickedHandler;
	}
}
