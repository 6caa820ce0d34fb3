/*
 * Capacity is read from a script variable on each access. A successful unheld selection opens the
 * storage screen for this building.
 */
using UnityEngine;
using Norletra;

public class Storage : Building
{
	public int capacity => ScriptEngine.instance.GetVariable("@capacity", new ExecutionContext(typeString, this)).AsInt;
	public override bool Select(bool holdSelect = false)
	{
		bool isOk = base.Select(holdSelect);
		if(isOk && !holdSelect)
		{
			_navigator.Push(Navigator.ScreenType.storage, new ScreenArgs(this));
		}
		return isOk;
	}
}
