/*
 * Opens the purchase screen after a successful, unheld selection unless the market is disabled.
 */
using UnityEngine;
using Norletra;

public class Shop : Building
{
	public override bool Select(bool holdSelect = false)
	{
		bool isOk = base.Select(holdSelect);
		if(isOk && !holdSelect && _appController.appConfig.market != AppConfig.Market.Disabled)
		{
			_navigator.Push(Navigator.ScreenType.purchase);
		}
		return isOk;
	}
}
