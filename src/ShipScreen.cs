/*
 * Base screen for harbor ship modals. It reads a refresh interval on Open and counts pending line
 * requests in inProgressData. Subclasses fill in the empty virtual hooks for listeners, appearance
 * and refresh requests.
 */
using System;
using UnityEngine;

public class ShipScreen : MapElementScreen
{

	public ListUI productList;
	public ListUI linesListUI;
	protected int refereshTimer;

	protected int _inProgressData;
	protected virtual int inProgressData
	{
		get
		{
			return _inProgressData;
		}
		set
		{
			// A negative value is still stored; it only triggers a warning.
			_inProgressData = value;
			if (_inProgressData < 0)
			{
				Debug.LogWarning("In progress harbor data is negative.");
			}
		}
	}

	protected bool listenersSet;
	public virtual void Awake()
	{
		linesListUI.CustomEvent += LinesListUI_CustomEventHandler;
	}

	public override void Open(ScreenArgs args = null)
	{
		base.Open(args);

		var context = new ExecutionContext("harbor");
		// The interval is read again from the harbor script context every time the screen opens.
		refereshTimer = _scriptEngine.GetVariable("@modalOpenRefereshTimer", context).AsInt;
	}

	protected void LinesListUI_CustomEventHandler(ListUI sender, ListEvent.ListCustomEventArgs args)
	{
		// args.data must be a bool: true counts a request as started and false counts it as
		// finished.
		if (((bool)args.data))
		{
			inProgressData += 1;
		}
		else
		{
			inProgressData -= 1;
		}
	}

	protected virtual void SendRefereshRequestEvent() { }

	protected void DefaultRefereshCallback()
	{
		// Callers pass this as the completion callback so that each finished refresh is taken off
		// the counter.
		inProgressData -= 1;
	}

	protected virtual void SetAppearance(Ship.State state) { }

	protected Harbor harbor
	{
		get
		{
			if (_sceneManager == null) { return null; }
			return _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
		}
	}

	protected virtual void SetListeners(bool add) { }

	protected virtual void Ship_UpdateHandler(Ship sender) { }

	protected virtual void Ship_TimeChangeHandler(Ship sender, ShipEvents.ShipTimeChangeArgs args) { }

	protected virtual void FinishCargoLoad()
	{
		SetListeners(false);
		// CancelInvoke matches by method name, so renaming SendRefereshRequestEvent would stop it
		// from cancelling that scheduled call.
		CancelInvoke("SendRefereshRequestEvent");
	}

}
