/*
 * A customer that carries an order. Selecting it opens the order screen while it stands with an
 * undelivered order. Leave clears its tile placement and walks it back along its path. It destroys
 * its own game object once the mover reports the left state.
 */
using UnityEngine;

public class CustomerCharacter : Character
{
	public Order order;

	public override bool Select(bool holdSelect = false)
	{
		if (AppController.MAP_VISIT)
		{
			DispatchSelectEvent(true, holdSelect);
			// On a visited map it only raises the select event and reports not selected.
			return false;
		}
		if (order == null)
		{
			return false;
		}
		// During training, a selection counts only when the training listener shows an arrow. It
		// then finishes that step, but it still returns false.
		if (IsLockedForTraining())
		{
			OrderBalloonTrainingListener componentInChildren = GetComponentInChildren<OrderBalloonTrainingListener>();
			if (componentInChildren != null && componentInChildren.arrowExists)
			{
				componentInChildren.OnStepFinished();
				if (charState == CharState.standing && order.orderDeliveryState == Order.OrderDeliveryState.NOT_DELIVERED)
				{
					_navigator.Push(Navigator.ScreenType.order, new ScreenArgs(this));
				}
				DispatchSelectEvent(true, holdSelect);
			}
			return false;
		}
		if (charState == CharState.standing && order.orderDeliveryState == Order.OrderDeliveryState.NOT_DELIVERED)
		{
			_navigator.Push(Navigator.ScreenType.order, new ScreenArgs(this));
		}
		DispatchSelectEvent(true, holdSelect);
		return true;
	}

	public void Satisfy()
	{
		SetState(CharState.happy);
	}

	public void Leave()
	{
		((CustomerMover)mover).Displace();
		SetState(CharState.walking);
		((CustomerMover)mover).Leave();
	}

	protected override void InitiMover()
	{
		mover = base.gameObject.AddComponent<CustomerMover>();
		mover.ChangeArrivalState += Mover_ChangeArrivalStateHandler;
	}

	protected override void Mover_ChangeArrivalStateHandler(CharacterMover sender, BuildingEvent.CharacterArrivalArgs args)
	{
		base.Mover_ChangeArrivalStateHandler(sender, args);
		if (args.state == CharacterMover.ArrivalState.left)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
