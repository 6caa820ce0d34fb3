using System.Collections.Generic;
using Thrift;

/// <summary>
/// A building that makes products. Its production line has maxQueues slots: the first product in
/// it is produced while the others wait their turn. A finished product moves to the factory's own
/// storage, and the player collects it from there into the warehouse. Extra line and storage slots
/// are bought with gems. Every change is reported to the server as an event.
/// </summary>
public class Factory2 : Building
{
	public event FactoryEvent.DataUpdateHandler DataUpdate;
	public event FactoryEvent.StorageFullHandler StorageIsFull;
	public event FactoryEvent.WorkingStateChangeHandler WorkingStateChange;

	/// <summary>
	/// The products in the line, first the one being produced (a Producer); a finished product
	/// stays first, ready, while the storage has no room for it.
	/// </summary>
	private List<FactoryProduct> _line = new List<FactoryProduct>();
	private List<FactoryProduct> _stored = new List<FactoryProduct>();
	private List<Product> _availableProducts;
	private FactoryProduct.State _workingState = FactoryProduct.State.wait;
	private int _maxStorage;
	private long _lastProductId;
	private Product _productToBuy;

	public override void Init(BuildingData buildingData)
	{
		base.Init(buildingData);
		maxQueues = _scriptEngine.GetVariable("@maxQueues", new ExecutionContext(typeString, this)).AsInt;
		_maxStorage = _scriptEngine.GetVariable("@maxStorage", new ExecutionContext(typeString, this)).AsInt;
		FactoryData factoryData = (_player.loadedData.Factories ?? new List<FactoryData>()).Find(x => x.BaseData.Id == id);
		if (factoryData != null)
		{
			Load(factoryData);
		}
		Changed();
	}

	/// <summary>
	/// Takes the server's lines, an entry a slot: the products of the line and the finished ones of
	/// the storage. The first product goes on producing, or is finished now if its time has passed.
	/// </summary>
	private void Load(FactoryData factoryData)
	{
		maxQueues = factoryData.ProductLine.Count;
		_maxStorage = factoryData.StorageLine.Count;
		foreach (QueueData data in factoryData.ProductLine.FindAll(x => x.Status != (int)FactoryProduct.State.free))
		{
			_line.Add(_line.Count == 0 && data.Status != (int)FactoryProduct.State.wait ? new Producer(data) : new FactoryProduct(data));
		}
		foreach (QueueData data in factoryData.StorageLine.FindAll(x => x.Status == (int)FactoryProduct.State.storageReady))
		{
			_stored.Add(new FactoryProduct(data));
		}
		if (producer != null && producer.state == FactoryProduct.State.busy)
		{
			Follow(producer);
		}
	}

	/// <summary>
	/// How many products the line holds, the one being produced included.
	/// </summary>
	public int maxQueues { get; private set; }

	/// <summary>
	/// The line as the screen shows it: a full slot per product, then the free slots, then one
	/// locked slot that buys another.
	/// </summary>
	public List<FactorySlot> productLine { get; private set; }

	/// <summary>
	/// The finished products waiting to be collected, as full slots, then the free slots, then one
	/// locked slot that buys another.
	/// </summary>
	public List<FactorySlot> storage { get; private set; }

	/// <summary>
	/// busy while a product is being produced; otherwise ready while a finished product waits to be
	/// collected, and wait when there is nothing to collect.
	/// </summary>
	public FactoryProduct.State workingState
	{
		get { return _workingState; }
	}

	/// <summary>
	/// The first product of the line, or null when the line is empty.
	/// </summary>
	public Producer producer
	{
		get { return _line.Count > 0 ? _line[0] as Producer : null; }
	}

	/// <summary>
	/// The products of the script's @availableProducts, in the script's order.
	/// </summary>
	public List<Product> availableProducts
	{
		get
		{
			if (_availableProducts == null)
			{
				_availableProducts = new List<Product>();
				var names = _scriptEngine.GetVariable("@availableProducts", new ExecutionContext(typeString, this)).AsMap;
				foreach (Variant name in names.Values)
				{
					_availableProducts.Add(new Product(name.AsString));
				}
			}
			return _availableProducts;
		}
	}

	/// <summary>
	/// A tap on a factory in use opens its screen, as Building opens the others': not on a hold,
	/// not before it is built (level 0) and not again while it is selected.
	/// </summary>
	public override bool Select(bool holdSelect = false)
	{
		bool wasSelected = selected;
		bool isOk = base.Select(holdSelect);
		if (isOk && !wasSelected && !holdSelect && state == State.normal && level > 0)
		{
			_navigator.Push(maxQueues > 1 ? Navigator.ScreenType.factoryQueued : Navigator.ScreenType.factorySingle, new ScreenArgs(this));
		}
		return isOk;
	}

	/// <summary>
	/// Takes the product's requirements from the player and puts it at the end of the line. False
	/// when the line is full, or when requirements are missing: the player is then offered them for
	/// gems, and buying them calls Produce again with the popup's args (args.data holds the gems).
	/// </summary>
	public bool Produce(Product product, BaseConfirmPopup.BasePopupArgs args = null)
	{
		if (_line.Count >= maxQueues)
		{
			return false;
		}
		if (!product.requirements.enough)
		{
			OpenBuyRequirementsPopup(product);
			return false;
		}

		foreach (Requirement requirement in product.requirements)
		{
			_player.RemoveResource(requirement);
		}
		_line.Add(new FactoryProduct(NewQueueData(product, FactoryProduct.State.wait, 0, 0)));

		var parameters = new Dictionary<string, string>();
		parameters.Add("buildingId", id.ToString());
		parameters.Add("type", typeString);
		parameters.Add("product", product.name);
		AddGemParameters(parameters, args);
		_networkManager.AddEvent("OnProduce", parameters);

		if (_line.Count == 1)
		{
			StartFirst();
		}
		Changed();
		return true;
	}

	/// <summary>
	/// Moves the finished product of the storage slot into the player's warehouse, with its xp. A
	/// warehouse without room refuses it.
	/// </summary>
	public bool Collect(int index)
	{
		if (GUIUtils.IsStorageOverFlow(1))
		{
			GUIUtils.ShowStorageOverFlowAlert();
			return false;
		}

		FactoryProduct product = _stored[index];
		_stored.RemoveAt(index);
		_player.AddResource(new Requirement(product.name, 1));
		_player.xp += product.xp;

		var parameters = new Dictionary<string, string>();
		parameters.Add("buildingId", id.ToString());
		parameters.Add("type", typeString);
		parameters.Add("product", product.name);
		_networkManager.AddEvent("OnCollect", parameters);

		StoreFinished();
		Changed();
		return true;
	}

	/// <summary>
	/// Offers one more line slot for @queueIncreaseCost gems.
	/// </summary>
	public void IncreaseQueue()
	{
		int gems = _scriptEngine.GetVariable("@queueIncreaseCost", new ExecutionContext(typeString, this)).AsInt;
		var popup = (BaseConfirmPopup)_popupManager.Add(PopupManager.PopupType.consumeGem, GemPopupData(gems));
		popup.OnAccept += IncreaseQueuePopup_AcceptHandler;
		popup.OnCancel += Popup_CancelHandler;
	}

	/// <summary>
	/// Offers one more storage slot for @storageIncreaseCost gems.
	/// </summary>
	public void IncreaseStorage()
	{
		int gems = _scriptEngine.GetVariable("@storageIncreaseCost", new ExecutionContext(typeString, this)).AsInt;
		var popup = (BaseConfirmPopup)_popupManager.Add(PopupManager.PopupType.consumeGem, GemPopupData(gems));
		popup.OnAccept += IncreaseStoragePopup_AcceptHandler;
		popup.OnCancel += Popup_CancelHandler;
	}

	private void IncreaseQueuePopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		RemovePopupHandlers(sender);
		maxQueues++;
		SendIncreaseEvent("OnIncreaseQueue", args);
		Changed();
	}

	private void IncreaseStoragePopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		RemovePopupHandlers(sender);
		_maxStorage++;
		SendIncreaseEvent("OnIncreaseStorage", args);
		// A finished product that was waiting for room moves in now.
		StoreFinished();
		Changed();
	}

	private void Popup_CancelHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		RemovePopupHandlers(sender);
	}

	private void RemovePopupHandlers(BaseConfirmPopup popup)
	{
		popup.OnAccept -= IncreaseQueuePopup_AcceptHandler;
		popup.OnAccept -= IncreaseStoragePopup_AcceptHandler;
		popup.OnAccept -= BuyRequirementsPopup_AcceptHandler;
		popup.OnCancel -= Popup_CancelHandler;
	}

	private void SendIncreaseEvent(string type, BaseConfirmPopup.BasePopupArgs args)
	{
		var parameters = new Dictionary<string, string>();
		parameters.Add("buildingId", id.ToString());
		parameters.Add("type", typeString);
		AddGemParameters(parameters, args);
		_networkManager.AddEvent(type, parameters);
	}

	/// <summary>
	/// gems: what the popup's args say was spent, none when a rewarded video paid (its worth goes
	/// as videoGemsGained); cgem: the gems the player has left.
	/// </summary>
	internal static void AddGemParameters(Dictionary<string, string> parameters, BaseConfirmPopup.BasePopupArgs args)
	{
		int gems = args != null && args.data != null ? (int)args.data : 0;
		object videoGemsGained;
		if (args != null && args.payload != null && args.payload.TryGetValue("videoGemsGained", out videoGemsGained))
		{
			args.payload.Remove("videoGemsGained");
			if ((int)videoGemsGained > 0)
			{
				parameters.Add("videoGemsGained", videoGemsGained.ToString());
				gems = 0;
			}
		}
		parameters.Add("gems", gems.ToString());
		parameters.Add("cgem", Player.instance.pearl.ToString());
	}

	private Dictionary<string, object> GemPopupData(int gems)
	{
		var data = new Dictionary<string, object>();
		data["overlayEnabled"] = true;
		data["gemCount"] = gems;
		return data;
	}

	private void OpenBuyRequirementsPopup(Product product)
	{
		_productToBuy = product;
		var popup = _popupManager.AddBuyRequirements(product.requirements);
		popup.OnAccept += BuyRequirementsPopup_AcceptHandler;
		popup.OnCancel += Popup_CancelHandler;
	}

	/// <summary>
	/// The missing requirements were bought; args.data holds the gems they cost.
	/// </summary>
	private void BuyRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		RemovePopupHandlers(sender);
		Produce(_productToBuy, args);
	}

	/// <summary>
	/// The first product of the line starts now, unless it is already produced or finished.
	/// </summary>
	private void StartFirst()
	{
		if (_line.Count == 0 || _line[0].state != FactoryProduct.State.wait)
		{
			return;
		}
		int now = TimeManagerCore.UtcNowTimestamp;
		Producer started = new Producer(NewQueueData(_line[0], FactoryProduct.State.busy, now, now + _line[0].productionTime));
		_line[0] = started;
		Follow(started);
	}

	/// <summary>
	/// The product in production is finished when its time is up.
	/// </summary>
	private void Follow(Producer started)
	{
		if (started.remainingTime > 0)
		{
			started.TimeChange += Producer_TimeChangeHandler;
		}
		else
		{
			Finish(started);
		}
	}

	private void Producer_TimeChangeHandler(Producer sender)
	{
		if (sender.remainingTime <= 0)
		{
			Finish(sender);
			Changed();
		}
	}

	private void Finish(Producer finished)
	{
		finished.Close();
		finished.state = FactoryProduct.State.ready;
		StoreFinished();
		if (_line.Count > 0 && _line[0] == finished)
		{
			// No room in the storage: the line stops until a product is collected.
			if (StorageIsFull != null)
			{
				StorageIsFull(this);
			}
		}
	}

	/// <summary>
	/// Moves a finished first product into the storage when it has room, and starts the next one.
	/// </summary>
	private void StoreFinished()
	{
		if (_line.Count == 0 || _line[0].state != FactoryProduct.State.ready || _stored.Count >= _maxStorage)
		{
			return;
		}
		_stored.Add(_line[0]);
		_line.RemoveAt(0);
		StartFirst();
	}

	private QueueData NewQueueData(Resource product, FactoryProduct.State status, int startTime, int finishTime)
	{
		QueueData data = new QueueData();
		data.Id = ++_lastProductId;
		data.Product = (int)product.type;
		data.Status = (int)status;
		data.StartTime = startTime;
		data.FinishTime = finishTime;
		return data;
	}

	/// <summary>
	/// Rebuilds the slots, raises WorkingStateChange when the state moved and DataUpdate always.
	/// </summary>
	private void Changed()
	{
		RefreshSlots();

		FactoryProduct.State newState = FactoryProduct.State.wait;
		if (_line.Count > 0 && _line[0].state == FactoryProduct.State.busy)
		{
			newState = FactoryProduct.State.busy;
		}
		else if (_stored.Count > 0 || _line.Count > 0)
		{
			newState = FactoryProduct.State.ready;
		}
		if (newState != _workingState)
		{
			FactoryProduct.State oldState = _workingState;
			_workingState = newState;
			if (WorkingStateChange != null)
			{
				WorkingStateChange(this, new FactoryEvent.FactoryStateArgs(oldState, newState));
			}
		}

		if (DataUpdate != null)
		{
			DataUpdate(this);
		}
	}

	private void RefreshSlots()
	{
		productLine = Slots(_line, maxQueues);
		storage = Slots(_stored, _maxStorage);
	}

	private static List<FactorySlot> Slots(List<FactoryProduct> products, int size)
	{
		var slots = new List<FactorySlot>();
		foreach (FactoryProduct product in products)
		{
			slots.Add(new FactorySlot(FactorySlot.State.full, product));
		}
		while (slots.Count < size)
		{
			slots.Add(new FactorySlot(FactorySlot.State.free));
		}
		slots.Add(new FactorySlot(FactorySlot.State.locked));
		return slots;
	}
}
