/*
 * Keeps a harbor's ship in step with server port data and moves the UI when the ship's state
 * changes. Init installs a port-data reader, then subscribes to ship-line loads, received network
 * events and cargo updates. Port updates from either source are narrowed to this harbor's port and
 * passed to the reader. RefreshData picks a no-ship state from the enrollment time, then opens the
 * harbor screen or popup on a state change.
 */
using System;
using System.Collections.Generic;
using Thrift;

public class HarborShip : Ship
{
	public override HarborShipData shipData
	{
		get
		{
			return this.data.HarborData;
		}
		set
		{
			this.data.HarborData = value;
		}
	}

	public override void Init(PortData data)
	{
		this.dataReader = new HarborShipPortDataReader(data);
		base.Init(data);
		// The static subscriptions would outlive the ship; OnDestroy removes them.
		ShipLineLoadController.OnShipLineLoad += this.ShipLineLoadController_OnShipLineLoad;
		NetworkManager.instance.EventsReceived += this.NetworkManager_EventsReceivedHandler;
		Harbor.CargoUpdated += this.Harbor_CargoUpdated;
	}

	private void Harbor_CargoUpdated(object sender, CargoData e)
	{
		if (!e.Success)
		{
			return;
		}
		this.PortsUpdated(e.Ports);
	}

	private void NetworkManager_EventsReceivedHandler(NetworkManager sender, NetEvent.NetworkReceivedEventArgs args)
	{
		if (args.data == null || args.data.Ports == null)
		{
			return;
		}
		this.PortsUpdated(args.data.Ports);
	}

	private void PortsUpdated(List<PortData> ports)
	{
		foreach (PortData portData in ports)
		{
			// Ports carrying CoopShipData are skipped, so coop ship data never reaches this
			// reader.
			if (portData.BaseData.Id == this.harbor.buildingData.Id && portData.CoopShipData == null)
			{
				this.dataReader.PortsUpdate(portData);
			}
		}
	}

	private void ShipLineLoadController_OnShipLineLoad(ShipOrderLine sender)
	{
		// The load event is static, so loads for every line arrive here; without HarborData, or
		// when no line id matches, the load is dropped.
		if (this.dataReader.data.HarborData == null)
		{
			return;
		}
		ShipOrderLine shipOrderLine = this.dataReader.data.HarborData.ShipOrderLines.Find((ShipOrderLine x) => x.Id == sender.Id);
		if (shipOrderLine == null)
		{
			return;
		}
		this.dataReader.ShipLineLoad(sender);
	}

	public override void RefreshData()
	{
		base.RefreshData();
		if (this.shipData == null)
		{
			// With no ship, a future NextHarborEnrollAt means waiting with a countdown to it,
			// otherwise enrolling is open; enroll at 1000 and now 900 gives noShipWaiting.
			this.state = ((this.data.NextHarborEnrollAt > TimeManagerCore.UtcNowTimestamp) ? Ship.State.noShipWaiting : Ship.State.noShipCanEnroll);
			if (this.state == Ship.State.noShipWaiting)
			{
				base.StartCountdown(this.data.NextHarborEnrollAt, new Action<int, int, int>(this.HarborShip_CountdownCallback), true, TimeManagerCore.UtcNowTimestamp);
			}
		}
		// Only a changed state on a selected, normal harbor moves the UI: loading or incoming
		// ships close popups and push the harbor screen, while waiting, enrollable or leaving
		// shipDeadlinePassed pops all screens and shows the harbor popup.
		if (this.oldState != this.state && this.harbor.selected && this.harbor.state == Building.State.normal)
		{
			if (this.state == Ship.State.haveShipLoading || this.state == Ship.State.enrolledShipComing)
			{
				this._popupManager.RemoveAll();
				this._navigator.Push(Navigator.ScreenType.harbor, new ScreenArgs(this.harbor, null));
			}
			else if (this.state == Ship.State.noShipWaiting || this.oldState == Ship.State.shipDeadlinePassed || this.state == Ship.State.noShipCanEnroll)
			{
				this._navigator.PopAll();
				Dictionary<string, object> param = new Dictionary<string, object>
				{
					{
						"overlayEnabled",
						true
					},
					{
						"payload",
						new Dictionary<string, object>
						{
							{
								"harbor",
								this.harbor
							}
						}
					}
				};
				this._popupManager.Add(PopupManager.PopupType.harbor, param);
			}
		}
	}

	private void OnDestroy()
	{
		ShipLineLoadController.OnShipLineLoad -= this.ShipLineLoadController_OnShipLineLoad;
		// A NetworkManager destroyed first has let its listeners go already.
		if (NetworkManager.instance != null)
		{
			NetworkManager.instance.EventsReceived -= this.NetworkManager_EventsReceivedHandler;
		}
		Harbor.CargoUpdated -= this.Harbor_CargoUpdated;
	}
}
