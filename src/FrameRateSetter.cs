/*
 * Any input event raises the frame rate to 60 and restarts a 3-second timer that then drops it to
 * 10. Application.targetFrameRate is written only when the value changes.
 */
using UnityEngine;
using Norletra;

public class FrameRateSetter : NorletraObject
{
	private CameraPan cameraPan;
	public int _targetFrameRate;
	public int targetFrameRate
	{
		get
		{
			return _targetFrameRate;
		}
		set
		{
			if(_targetFrameRate == value) return;
			Application.targetFrameRate = _targetFrameRate = value;
		}
	}
	private void InputManager_EventsHandler(object sender, InputEvent.TouchEventArgs args)
	{
		DeActivePowerSaving();
	}

	private void DeActivePowerSaving()
	{
		CancelInvoke("ActivePowerSaving");
		Invoke("ActivePowerSaving", 3f);
		targetFrameRate = 60;
	}
	private void ActivePowerSaving()
	{
		targetFrameRate = 10;
	}
}
