/*
 * Extends ship selection: once the base check passes and the harbor ship refreshes, it opens the
 * harbor screen only when arriving or arrived, and returns false otherwise.
 */
using UnityEngine;
using Norletra;
using Norletra.Events;

public class HarborShipElement : ShipElement
{
	public override bool Select(bool holdSelect = false)
	{
		if(!base.Select(holdSelect))
			return false;
		harbor.harborShip.RefreshData();
		switch(state)
		{
			case AnimationState.arrived:
			case AnimationState.arriving:
				{
					_navigator.Push(Navigator.ScreenType.harbor, new ScreenArgs(harbor));
					return true;
				}
		}
		return false;
	}
	public override void RefreshData()
	{
		base.RefreshData();
		harbor.harborShip.RefreshData();
	}
}
