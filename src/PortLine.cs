/*
 * Models one line of a caravansary's port, with arrival time, position and orders built from
 * PortLineData. After each level-up, WaitingForUpdate listens for cargo updates and, once an event
 * flush begins, for received network events. The first port data for the owner that has a line at
 * this position rebuilds the line, drops both listeners and raises OnUpdate. waiting, loaded and
 * accomplished derive status from the arrival time and orders.
 */
using System.Collections;
using Thrift;

public class PortLine
{
	public delegate void RequestUpdateHandler(PortLine sender);

	public int totalArrivalTime;

	public int unlockLevel;

	public int deadLine;

	public Caravansary owner;

	public int arrivalTime { get; internal set; }

	public int position { get; private set; }

	public ArrayList orders { get; private set; }

	public PortLine(PortLineData baseData, Caravansary owner = null, int totalArrivalTime = 0, int unlockLevel = 0, int deadLine = 0)
	{
		this.owner = owner;
		this.totalArrivalTime = totalArrivalTime;
		this.unlockLevel = unlockLevel;
		this.deadLine = deadLine;
		if (baseData != null)
		{
			this.Update(baseData);
		}
		// Each level-up end calls WaitingForUpdate, which starts listening for fresh port data.
		TrainingManager.instance.OnLevelupEnds += this.WaitingForUpdate;
	}

	public event PortLine.RequestUpdateHandler OnUpdate;

	private void Update(PortLineData baseData)
	{
		this.arrivalTime = baseData.ArrivalTime;
		this.position = baseData.Position;
		// Orders are rebuilt only when the data carries them; null Orders keeps the previous list,
		// which stays null for a line never given orders.
		if (baseData.Orders != null)
		{
			this.orders = new ArrayList();
			foreach (OrderData orderData in baseData.Orders)
			{
				this.orders.Add(new PortOrder(orderData, this));
			}
		}
	}

	public bool waiting
	{
		get
		{
			return this.arrivalTime > TimeManagerCore.UtcNowTimestamp;
		}
	}

	public bool loaded
	{
		get
		{
			// A line with no order list is neither loaded nor accomplished, while an empty list
			// counts as both.
			if (this.orders == null)
			{
				return false;
			}
			foreach (object obj in this.orders)
			{
				PortOrder portOrder = (PortOrder)obj;
				if (portOrder.state != PortOrder.State.loaded)
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool accomplished
	{
		get
		{
			if (this.orders == null)
			{
				return false;
			}
			foreach (object obj in this.orders)
			{
				PortOrder portOrder = obj as PortOrder;
				if (!portOrder.accomplished)
				{
					return false;
				}
			}
			return true;
		}
	}

	public void WaitingForUpdate()
	{
		NetworkManager.instance.EventsFlushBegin += this.NetworkManager_EventsSentHandler;
		Harbor.CargoUpdated += this.Harbor_CargoUpdated;
	}

	private void NetworkManager_EventsSentHandler(NetworkManager sender, NetEvent.NetworkEventsSentArgs args)
	{
		// Received events are taken only after a flush begins, so data received before the request
		// goes out is ignored.
		NetworkManager.instance.EventsFlushBegin -= this.NetworkManager_EventsSentHandler;
		NetworkManager.instance.EventsReceived += this.NetworkManager_EventsReceivedHandler;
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

	private void PortsUpdated(System.Collections.Generic.List<PortData> ports)
	{
		foreach (PortData portData in ports)
		{
			if (portData.BaseData.Id == this.owner.id)
			{
				foreach (PortLineData portLineData in portData.Lines)
				{
					if (portLineData.Position == this.position)
					{
						// Listeners are dropped on the first matching line, so later updates are
						// ignored until the next level-up.
						NetworkManager.instance.EventsReceived -= this.NetworkManager_EventsReceivedHandler;
						Harbor.CargoUpdated -= this.Harbor_CargoUpdated;
						this.Update(portLineData);
						this.DispatchUpdateEvent();
					}
				}
			}
		}
	}

	internal void DispatchUpdateEvent()
	{
		if (this.OnUpdate != null)
		{
			this.OnUpdate(this);
		}
	}
}
