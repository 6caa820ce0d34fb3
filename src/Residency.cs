/*
 * Population values are read from script variables on every access. Selection opens the residency
 * screen only when not stationary and in normal state, but still returns true after any successful
 * base selection.
 */
using System;
using UnityEngine;
using Norletra;

public class Residency : Building
{
	public int population => GetVariable("population").AsInt;
	public int populationRatio => GetVariable("populationRatio").AsInt;

	public override bool Select(bool holdSelect = false)
	{
		if(!base.Select(holdSelect))
			return false;
		if(!isStationary && state == Building.State.normal)
		{
			_navigator.Push(Navigator.ScreenType.residency, new ScreenArgs(this));
		}
		return true;
	}

	protected override void StateChangeHandler(Building sender, BuildingEvent.StateArgs args)
	{
		base.StateChangeHandler(sender, args);
		// Finishing opening plays a population reward of populationRatio and clears the selection.
		if(args.oldState == Building.State.opening && args.newState == Building.State.normal)
		{
			GUIAnimator.Reward(Resource.Type.population, populationRatio);
			DeSelect();
		}
	}
}
