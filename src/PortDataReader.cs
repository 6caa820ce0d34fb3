/*
 * Keeps the latest PortData snapshot and tells subscribers through the Update event. PortsUpdate
 * swaps in a new snapshot. When the new snapshot has the same ship data Id as the old one, each
 * order line keeps the smaller AvailableSlots of old and new, so decrements made by ShipLineLoad
 * are kept when a larger value arrives. The harbor variant only accepts snapshots whose
 * BaseData.Id matches the scene's harbor building.
 */
using Thrift;

public class CoopShipPortDataReader : PortDataReader
{
	public CoopShipPortDataReader(object data = null)
	{
		_data = (data as PortData);
	}

	override public void PortsUpdate(PortData port)
	{
		if(port == null){return;}

		var temp = _data;
		_data = port;

		if(_data != null && _data.CoopShipData != null && temp != null && temp.CoopShipData != null && _data.CoopShipData.Id == temp.CoopShipData.Id)
		{
			foreach(var line in _data.CoopShipData.ShipOrderLines)
			{
				ShipOrderLine corresponding = temp.CoopShipData.ShipOrderLines.Find(x => x.Id == line.Id);
				if(corresponding != null && corresponding.AvailableSlots < line.AvailableSlots)
				{
					line.AvailableSlots = corresponding.AvailableSlots;
				}
			}
		}

		DispatchUpdateEvent();
	}
}

public class HarborShipPortDataReader : PortDataReader
{
	public HarborShipPortDataReader(object data = null)
	{
		_data = (data as PortData);
	}

	override public void PortsUpdate(PortData port)
	{
		if(port == null){return;}

		// A snapshot that does not match leaves data unchanged and raises no Update.
		if(port.BaseData.Id == harbor.buildingData.Id)
		{
			var temp = _data;
			_data = port;

			if(_data != null && _data.HarborData != null && temp != null && temp.HarborData != null && _data.HarborData.Id == temp.HarborData.Id)
			{
				foreach(var line in _data.HarborData.ShipOrderLines)
				{
					ShipOrderLine corresponding = temp.HarborData.ShipOrderLines.Find(x => x.Id == line.Id);
					if(corresponding != null && corresponding.AvailableSlots < line.AvailableSlots)
					{
						line.AvailableSlots = corresponding.AvailableSlots;
					}
				}
			}

			DispatchUpdateEvent();
		}
	}
}

public abstract class PortDataReader
{
	protected PortData _data;

	public abstract void PortsUpdate(PortData port);

	virtual public void ShipLineLoad(ShipOrderLine sender)
	{
		if(sender == null){return;}
		sender.AvailableSlots --;
		DispatchUpdateEvent();
	}

	public void DispatchUpdateEvent()
	{
		if(Update != null){Update(this);}
	}

	public PortData data {get{return _data;}}
	/// <summary>
	/// The harbor is looked up again on every access.
	/// </summary>
	protected Harbor harbor {get{return SceneManager.instance.mapElements.Get<Harbor>(MapElement.Type.harbor);}}
	public delegate void UpdateHandler(PortDataReader sender);
	public event UpdateHandler Update;
}
