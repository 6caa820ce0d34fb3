/*
 * Drives the harbor ship's on-screen element from the harbor ship's state. The first element comes
 * from the prefab. When a countdown reaches zero, the element starts arriving or leaving. When an
 * element starts leaving, a new element is added for the next ship.
 */
using UnityEngine;

public class HarborShipMovementManager : ShipMovementManager
{
	public override void InitiateFirstShip()
	{
		ShipElement shipInstance = InitHarborShipPrefab();
		shipList.Add(shipInstance);
		SetShipsData();
	}

	public override void AddListeners()
	{
		HarborShipDecorator.OwnerListenerAdded += HarborShipDecorator_OwnerListenerAddedHandler;
		harbor.harborShip.TimeChange += HarborShip_TimeChangeHandler;
	}

	private void HarborShipDecorator_OwnerListenerAddedHandler(HarborShipDecorator sender)
	{
		// One-shot: a ship already loading when the listener is added is shown as arrived without
		// the arrival animation.
		HarborShipDecorator.OwnerListenerAdded -= HarborShipDecorator_OwnerListenerAddedHandler;
		if (harbor.harborShip.shipData != null)
		{
			if (harbor.harborShip.GetCurrentState() == Ship.State.haveShipLoading)
			{
				CurrentShip.StateChange(ShipElement.AnimationState.arrived);
			}
		}
	}
	
	private void HarborShip_TimeChangeHandler(Ship sender, ShipEvents.ShipTimeChangeArgs args)
	{
		if (args.countdownRemaining == 0)
		{
			// A zero countdown in the loading state means the ship has just arrived; in any other
			// state it departs.
			if (args.state == Ship.State.haveShipLoading)
			{
				CurrentShip.StateChange(ShipElement.AnimationState.arriving);
			}
			else
			{
				CurrentShip.StateChange(ShipElement.AnimationState.leaving);
			}
		}
	}
	
	public override void Ship_StateChangedHandler(ShipElement sender, ShipEvents.ShipElementStateChangeArgs args)
	{
		base.Ship_StateChangedHandler(sender, args);

		if (args.newState == ShipElement.AnimationState.leaving)
		{
			// The leaving ship stays in shipList while a new element is appended and SetShipsData
			// runs again.
			shipList.Add(InitHarborShipPrefab());
			SetShipsData();
		}
	}
	
	private ShipElement InitHarborShipPrefab()
	{
		return ResourceManager.InstantiatePrefab("HarborShipPrefab", ResourceManager.PrefabType.buildings, false).GetComponent<HarborShipElement>();
	}
}
