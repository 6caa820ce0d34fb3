/*
 * Sends an OnHarborLoadSlot event for one ship order line through NetworkManager, then tells
 * OnShipLineLoad listeners, without waiting for a reply.
 */
using System;
using System.Collections.Generic;
using Thrift;

public static class ShipLineLoadController
{
    public delegate void ShipLineLoadHandler(ShipOrderLine sender);
    public static event ShipLineLoadHandler OnShipLineLoad;

	public static void LoadLine(ShipOrderLine shipLine, int buildingId, int gemCount, System.Object videoWatchedGemsGained , Action callBack)
	{

		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("buildingId", buildingId.ToString());
		data.Add("orderLineId", shipLine.Id.ToString());
		data.Add("gems", gemCount.ToString());
		data.Add("cgem", Player.instance.pearl.ToString());
        data.Add("shipType", shipLine.ShipType.ToString());
		data.Add("product", shipLine.ProductType.ToString());

		// The boxed value must hold an int when it is not null, and it is added only when it is
		// above zero.
		if (videoWatchedGemsGained != null && (int)videoWatchedGemsGained > 0)
		{
			data.Add("videoGemsGained", ((int)videoWatchedGemsGained).ToString());
		}

		NetworkManager.instance.AddEvent("OnHarborLoadSlot", data, false, null, callBack);

		// Listeners are told right after the event is queued, before callBack could run on a
		// reply.
		if (OnShipLineLoad != null)
		{
			OnShipLineLoad(shipLine);
		}
	}
}
