/*
 * Decides what the tribe button does once the map has loaded. Below the unlock level a click shows
 * a "not available" alert; at or above it, a click pushes the tribe screen. If the player is still
 * locked at load time, the check runs again after each level-up.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class TribeButton : LoadingStateHandler
{

	private Button button;
	private int tribeUnlockLevel;

	protected override async Task OnMapLoaded()
	{
		await base.OnMapLoaded();

		button = GetComponent<Button>();
		tribeUnlockLevel = _scriptEngine.GetVariable("@unlockLevel", new ExecutionContext("tribe")).AsInt;
		OnLelvelUp_SetListenerHandler();
		
		if (_player.level < tribeUnlockLevel)
		{
			// Subscribes only when the button starts locked, so that reaching the unlock level
			// swaps the click listener.
			_trainingManager.OnLevelupEnds += OnLelvelUp_SetListenerHandler;
		}
	}

	private void OnLelvelUp_SetListenerHandler()
	{
		if (_player.level < tribeUnlockLevel)
		{
			// Removing before adding keeps a single listener when this runs again after repeated
			// level-ups.
			button.onClick.RemoveListener(ClickListener_ShowLog);
			button.onClick.AddListener(ClickListener_ShowLog);
		}
		else
		{
			// Drops the lock alert and re-adds the tribe listener once, so the button switches
			// without ever stacking duplicates.
			button.onClick.RemoveListener(ClickListener_ShowLog);
			button.onClick.RemoveListener(ClickListener_ShowTribe);
			button.onClick.AddListener(ClickListener_ShowTribe);
		}
	}
	
	private void ClickListener_ShowLog()
	{
		LogManager.instance.Alert("tribe_not_available", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.top, tribeUnlockLevel);
	}

	private void ClickListener_ShowTribe()
	{
		_navigator.Push(Navigator.ScreenType.tribe);
	}
}
