/*
 * When the building goes from opening to normal, it selects itself and destroys itself through the
 * base class, then refreshes the resource and money displays.
 */
using UnityEngine;
using Norletra;
using Norletra.Events;

public class Obstacle : Building
{
	internal override bool DestroyBuilding()
	{
		Select();
		bool isOk = base.DestroyBuilding();
		_player.UpdateResourceGUI(hasAnimation: false);
		_player.UpdateMoneyGUI(true);
		return isOk;
	}
	protected override void StateChangeHandler(Building sender, BuildingEvent.StateArgs args)
	{
		base.StateChangeHandler(sender, args);
		if(args.newState == Building.State.normal && args.oldState == Building.State.opening)
		{
            DestroyBuilding();
		}
	}
}
