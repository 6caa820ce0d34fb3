/*
 * Selecting this element opens the coop view through the coop manager. That is gated by visit
 * mode, the training lock, a coop feature flag, the player level and the harbor state. Awake
 * caches the unlock level and flag, disables the collider while edit mode is on, and OnDestroy
 * drops that subscription.
 */
using System;
using UnityEngine;
using Norletra;

public class LightHouse : MapElement
{
	private int unlockLevel;

	private bool coopIsActive;

	public void Awake()
	{
		unlockLevel = _coopManager.coop.GetUnlockLevel();
		coopIsActive = _scriptEngine.EvaluateFormula("all_have_coop_feature").AsBool;
		Building.OnEditModeChange += Building_OnEditModeChangeHandler;
	}

	private void Building_OnEditModeChangeHandler(BuildingEvent.EditModeEventArgs args)
	{
		GetComponent<CapsuleCollider>().enabled = !args.editMode;
	}

	public override bool Select(bool holdSelect = false)
	{
		if(AppController.MAP_VISIT)
		{
			DispatchSelectEvent(true, false);
			return false;
		}
		if(IsLockedForTraining()) return false;
			
		DispatchSelectEvent(true, false);
		if(!coopIsActive)
			return false;

		// The level check comes before the harbor check, so a low-level player sees only the
		// locked alert.
		if (_player.level < unlockLevel)
		{
			LogManager.instance.Alert("locked_building_with_name", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle, _localization.GetString("lighthouse"), unlockLevel.ToString());
			return false;
		}
		else if(harbor.state != Building.State.normal || harbor.level < 1)
		{
			LogManager.instance.Alert("need_harbor", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle);
			return false;
		}
		else
		{
			_coopManager.SetCoopState();
			OpenProperView();
			return true;
		}
	}
	private void OpenProperView()
	{
		_coopManager.OpenProperView();
	}
	private void OnDestroy()
	{
		Building.OnEditModeChange -= Building_OnEditModeChangeHandler;
	}
	protected Harbor harbor
	{
		get
		{
			return _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
		}
	}
}
