/*
 * An unheld successful selection queues the achievement popup and deselects at once.
 */
using UnityEngine;
using Norletra;

public class TownHall : Building
{
	public override bool Select(bool holdSelect = false)
	{
		if (!base.Select(holdSelect) || holdSelect)
			return false;
		_popupManager.Add(PopupManager.PopupType.achievement);
		DeSelect();
		return true;
	}
}
