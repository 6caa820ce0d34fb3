/*
 * Keeps the local player's profile and balances as a Unity singleton. Awake creates the building
 * maps, the storage bank and the building counter, and subscribes to network events, so it must
 * run before Init. Init copies the loaded server data into properties, seeds storage, builds
 * orders and raises LoadComplete. Gems live in pearl, money in a field that uses -1 as an unset
 * marker, and every other resource in the storage bank; AddResource and RemoveResource route by
 * type and report through ResourceChange. Several limits are read from the script engine on each
 * access, and the file also holds the YAXLib types for the profanity filter list.
 */
#pragma warning disable 0162
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Threading.Tasks;
using System.Threading;
using MQTTnet.Adapter;
using MQTTnet.Diagnostics;
using System.Security.Cryptography;
using Thrift;

public class Player : LoadingStateHandler, IContext
{
	/// <summary>
	/// Filled by the instance getter on its first successful scene lookup and reused after that.
	/// </summary>
	private static Player _instance;

	/// <summary>
	/// The raw data from the last Init call, which the properties below were copied from.
	/// </summary>
	internal LoadData loadedData;

	public bool inLevelUpAnimation = false;
	private string _playerName;
	private int _likesReceivedTotal;
	private int _xp;

	private int _rank;

	public List<Order> currentOrders;

	/// <summary>
	/// These three maps are keyed by int and start empty in Awake.
	/// </summary>
	public Dictionary<int, Building> buildings;
	public Dictionary<int, Building> obstacles;
	public Dictionary<int, Building> decorations;

	public string countryCode
	{
		get;
		set;
	}

	public long id
	{
		get;
		set;
	}

	public int level { get; set; }

	public int removedExtension { get; set; }

	public string playerName {
		get {
			return _playerName;
		}
		// Fires OnPlayerNameChange on every assignment, even when the name is unchanged, unlike
		// the other setters that return early on an equal value.
		set {
			_playerName = value;
			if (OnPlayerNameChange != null)
			{
				OnPlayerNameChange();
			}
		}
	}

	public int point { get; set; }
	public int gemsToReplaceByVideo
	{
		get
		{
			// Each of these script-backed limits is evaluated on every read with a fresh player
			// context; nothing is cached here, unlike the lazily cached values in Product.
			return _scriptEngine.GetVariable("@gemsToReplaceByVideo", new ExecutionContext("player")).AsInt;
		}
	}

	public int priceMultiplier
	{
		get
		{
			return _scriptEngine.GetVariable("@priceMultiplier", new ExecutionContext("player")).AsInt;
		}
	}

	public int dailyRewardLastCollected { get; set; }

	public int maxDailyGiftsAvailable
	{
		get
		{
			return _scriptEngine.GetVariable("@maxGiftsLimit", new ExecutionContext("player")).AsInt;
		}
	}

	public int maxFriendsLimit
	{
		get
		{
			return _scriptEngine.GetVariable("@maxFriendsLimit", new ExecutionContext("player")).AsInt;
		}
	}

	public int dailyRewardIteration { get; set; }

	public int maxDailyRewardIteration
	{
		get
		{
			return _scriptEngine.GetVariable("@maxDailyRewardIteration", new ExecutionContext("player")).AsInt;
		}
	}

	public int likesReceivedTotal
	{
		get
		{
			return _likesReceivedTotal;
		}
		set
		{
			// Assigning the same count returns before any event.
			if (_likesReceivedTotal == value)
				return;
			// Fired before the field changes, so a handler reading likesReceivedTotal still sees
			// the previous count; the args carry the incoming value first, then the current one.
			if (OnLikeChanged != null)
			{
				OnLikeChanged(this, new PlayerEvent.PlayerChangesArgs(Resource.Type.none, value, _likesReceivedTotal));
			}
			_likesReceivedTotal = value;
		}
	}
	public int likesReceivedSinceLastLoad { get; set; }

	public bool didILikeThisCity { get; set; }

	public int leagueReachPoint
	{
		get;
		set;
	}

	public string currentEventName
	{
		get;
		set;
	}

	public int promotionGroup
	{
		get;
		set;
	}

	public bool usedInvitationCode
	{
		get;
		set;
	}

	public int pearl
	{
		get;
		set;
	}

	/// <summary>
	/// -1 marks money as not yet loaded. The first assignment away from -1 stores the value without
	/// raising ResourceChange, so the initial load is silent and later changes are reported.
	/// Example: -1 to 500 is quiet, and 500 to 450 fires (money, 450, 500).
	/// </summary>
	int _money = -1;

	public int money
	{
		get
		{
			return _money;
		}
		set
		{
			{
				if (_money == value)
					return;
				if (_money != -1)
				{
					FireResourceChange(Resource.Type.money, value, _money);
				}
				_money = value;
			}
		}
	}

	public int xp
	{
		get
		{
			return _xp;
		}
		set
		{
			if (_xp == value)
				return;
			var oldValue = _xp;
			// Stored before the events are raised so handlers read the new xp.
			_xp = value;
			if (XpChange != null)
			{
				XpChange(this, new PlayerEvent.PlayerChangesArgs(Resource.Type.xp, oldValue, _xp));
			}
			// Reaching maxXp raises LevelUp, but this setter does not change level.
			if (_xp >= maxXp)
			{
				var oldlevel = level;
				if (LevelUp != null)
				{
					LevelUp(this, new PlayerEvent.PlayerChangesArgs(Resource.Type.xp, oldlevel, level));
				}
			}
		}
	}

	public int minXp
	{
		get
		{
			// The lower bound comes from the script engine for the current level, so it moves
			// whenever level is set.
			return _scriptEngine.GetMinXpForPlayerLevel(level);
		}
	}

	public int maxXp
	{
		get
		{
			return _scriptEngine.GetVariable("@maxXp", new ExecutionContext("player")).AsInt;
		}
	}

	public int storageMaxCapacity
	{
		get;
		set;
	}

	public int storageCurrentCapacity
	{
		get
		{
			return storage.sum;
		}
	}

	public int rank
	{
		get
		{
			return _rank;
		}
		set
		{
			if (_rank == value)
				return;
			var oldValue = _rank;
			_rank = value;
			if (RankChange != null)
			{
				RankChange(this, new PlayerEvent.PlayerChangesArgs(Resource.Type.none, oldValue, _rank));
			}
		}
	}

	public int population
	{
		get;
		set;
	}

	public IContext context;

	public Player()
	{
		// All IContext variable reads and writes are forwarded to this Context, which is built
		// around the player.
		context = new Context(this);
	}

	public Variant getVariable(string varName)
	{
		return context.getVariable(varName);
	}

	public void setVariable(string varName, Variant value)
	{
		context.setVariable(varName, value);
	}

	public int leaguePoints
	{
		get;
		set;
	}

	public int currentLeague
	{
		get;
		set;
	}

	public bool dailyRewardCollected;

	public ProfileKeyValueManager metadata
	{
		get
		{
			return ProfileKeyValueManager.instance;
		}
	}

	public StorageBank storage
	{
		get;
		set;
	}

	public BuildingBank buildingCount
	{
		get;
		set;
	}

	public Tribe tribe
	{
		get;
		set;
	}

	public StorageManager storageManager
	{
		get;
		set;
	}


	//Check if its your tribe and you already have tribe.
	public bool IsEligableToSendRequesetTribeMember(long toSendRequestTribeId)
	{
		// True unless the id is the player's own tribe: with no tribe IsItMyTribe is already
		// false. Example: no tribe and any id gives true, tribe 7 with id 7 gives false, and tribe
		// 7 with id 9 gives true.
		return !IsItMyTribe(toSendRequestTribeId) || !hasTribe();
	}

	//Check if its your tribe
	public bool IsItMyTribe(long toSendRequestTribeId)
	{
		// hasTribe is checked first, so tribe.tribeData is never read while tribe or its data is
		// null.
		return hasTribe() && toSendRequestTribeId == tribe.tribeData.Id;
	}


	public bool iAmTribeAuthority
	{
		get
		{
			if (!hasTribe())
			{
				return false;
			}
			// Missing data or a missing member list counts as no authority and logs a warning
			// instead of throwing.
			if (tribe.tribeData == null || tribe.tribeData.Members == null)
			{
				Debug.LogWarning("tibe data is null during authority check!");
				return false;
			}
			// The player's own record is found by matching the member name. Only the Viceroy and
			// King roles count, and no match yields false.
			var myTribeRecord = tribe.tribeData.Members.Find(x => x.Name == _player.playerName);
			if (myTribeRecord != null)
			{
				return myTribeRecord.TribeRole == (int)Tribe.Role.Viceroy || myTribeRecord.TribeRole == (int)Tribe.Role.King;
			}
			return false;
		}
	}

	public bool hasTribe()
	{
		// tribe stays null until OnLoaderKilled creates it, so this is false before then.
		return tribe != null && tribe.tribeData != null;
	}


	public event PlayerEvent.LoadCompleteHandler LoadComplete;
	public event PlayerEvent.ResourceChangedHandler ResourceChange;
	public event PlayerEvent.ResourceArrivedHandler ResourceGUIUpdate;
	public event PlayerEvent.MoneyArrivedHandler MoneyGUIUpdate;
	public event PlayerEvent.GemArrivedHandler GemGUIUpdate;
	public event PlayerEvent.XPChangedHandler XpChange;
	public event PlayerEvent.XPArrivedHandler XpGUIUpdate;
	public event PlayerEvent.PopulationArrivedHandler PopulationGUIUpdate;
	public event PlayerEvent.RankChangedHandler RankChange;
	public event PlayerEvent.LevelUpHandler LevelUp;
	public event PlayerEvent.LikeChangedHandler OnLikeChanged;
	public event PlayerEvent.PlayerNameChange OnPlayerNameChange;


	public void AddResource(Requirement requirement)
	{
		// Gems are kept in pearl, and the old value is rebuilt from the count. Example: pearl 10
		// plus 5 becomes 15 and fires (gem, 15, 10).
		if (requirement.product.type == Resource.Type.gem)
		{
			pearl += requirement.count;
			FireResourceChange(requirement.product.type, this.pearl, this.pearl - requirement.count);
		}
		else if (requirement.product.type == Resource.Type.money)
		{
			// Money goes through its setter, which raises ResourceChange itself, so no second
			// event is raised here.
			money += requirement.count;
		}
		else
		{
			// Any other type is added to storage, and the reported old value is the new storage
			// count minus the added count.
			storage.Increase(requirement.product.type, requirement.count);
			FireResourceChange(requirement.product.type, storage.Count(requirement.product.type),
				storage.Count(requirement.product.type) - requirement.count);
		}
	}

	/// <summary>
	/// Same routing as AddResource but raises no ResourceChange for any type. Money is written to
	/// _money directly, so its setter's event is skipped too.
	/// </summary>
	public void AddResourceGainedWithGem(Requirement requirement)
	{
		if (requirement.product.type == Resource.Type.gem)
		{
			pearl += requirement.count;
		}
		else if (requirement.product.type == Resource.Type.money)
		{
			_money += requirement.count;
		}
		else
		{
			storage.Increase(requirement.product.type, requirement.count);
		}
	}


	internal void FireResourceChange(Resource.Type type, int newValue, int oldValue)
	{
		ResourceChange(this, new PlayerEvent.PlayerChangesArgs(type, newValue, oldValue));
	}

	/// <summary>
	/// Mirrors AddResource: the reported old value is the new balance plus the count. Example:
	/// storage 8 minus 3 fires (type, 5, 8), and money again reports through its setter.
	/// </summary>
	public void RemoveResource(Requirement requirement)
	{
		if (requirement.product.type == Resource.Type.gem)
		{
			pearl -= requirement.count;
			FireResourceChange(requirement.product.type, this.pearl, this.pearl + requirement.count);
		}
		else if (requirement.product.type == Resource.Type.money)
		{
			money -= requirement.count;
		}
		else
		{
			storage.Reduce(requirement.product.type, requirement.count);
			FireResourceChange(requirement.product.type, storage.Count(requirement.product.type),
				storage.Count(requirement.product.type) + requirement.count);
		}
	}

	/// <summary>
	/// Only gem and money are special-cased; every other type, xp and population included, is read
	/// from storage. Product.numAvailables handles those types before it calls here.
	/// </summary>
	public int GetResourceCount(Resource.Type type)
	{
		if (type == Resource.Type.gem)
			return pearl;
		else
		{
			if (type == Resource.Type.money)
			{
				return money;
			}
			return storage.Count(type);
		}
	}

	protected override async Task Awake()
	{
		// The base Awake is awaited first. The collections below must exist before Init, which
		// writes into storage and buildingCount.
		await base.Awake();

		obstacles = new Dictionary<int, Building>();
		buildings = new Dictionary<int, Building>();
		decorations = new Dictionary<int, Building>();
		storage = new StorageBank();
		buildingCount = new BuildingBank();

		_networkManager.EventsReceived += NetworkManager_EventsReceivedHandler;
	}

	protected override Task OnLoaderKilled()
	{
		// Created only when the loader finishes, so hasTribe is false and storageManager is null
		// until then.
		tribe = new Tribe();
		storageManager = new StorageManager();

		return Task.CompletedTask;
	}

	void NetworkManager_EventsReceivedHandler(NetworkManager sender, NetEvent.NetworkReceivedEventArgs args)
	{
		// Only positive ranks are applied; zero or negative values leave rank untouched and raise
		// no RankChange.
		if (args.data.Rank > 0)
			rank = args.data.Rank;
	}

	public static Player instance
	{
		get
		{
			// Unity's FindObjectOfType returns null when no Player exists, so the search repeats
			// on each access until one is found.
			if (_instance == null)
				_instance = FindObjectOfType<Player>();
			return _instance;
		}
	}

	public void Init(LoadData loadedData)
	{
		this.loadedData = loadedData;

		// Order matters here. On first load the money assignment runs while _money is still -1, so
		// it raises no event, while the xp and rank assignments can fire XpChange, LevelUp and
		// RankChange.
		id = loadedData.Id;
		playerName = loadedData.Name;
		pearl = loadedData.Pearl;
		money = loadedData.Money;
		level = loadedData.Level;
		countryCode = loadedData.CountryCode;
		xp = loadedData.Xp;
		rank = loadedData.Rank;
		dailyRewardIteration = loadedData.DailyRewardIteration;
		dailyRewardLastCollected = loadedData.DailyRewardLastCollected;
		likesReceivedTotal = loadedData.LikesReceivedTotal;
		likesReceivedSinceLastLoad = loadedData.LikesReceivedSinceLastLoad;
		didILikeThisCity = loadedData.DidILikeThisCity;
		leaguePoints = loadedData.LeaguePoints;
		currentLeague = loadedData.CurrentLeague;
		currentEventName = loadedData.CurrentEventName;
		promotionGroup = loadedData.PromotionGroup;
		usedInvitationCode = loadedData.UsedInvitationCode;

		// Because && binds tighter than ||, this rejects settings that are null, unfilled, or have
		// a nonzero count with an empty inner list. On rejection the user data is reloaded and
		// Init returns early, which skips storage, orders, removedExtension and LoadComplete.
		if (loadedData.SettingsData == null || !loadedData.SettingsData.IsFilled ||
			loadedData.SettingsData.Count != 0 && loadedData.SettingsData.SettingsData.Count == 0)
		{
			Debug.LogError("The settings data is null or empty!");
			_userManager.Load();
			return;
		}

		_profileKeyValueManager.LoadProfileKeyValueDataHandler(loadedData.SettingsData.SettingsData);

		if (currentEventName == null)
		{
			currentEventName = string.Empty;
		}

		removedExtension = loadedData.RemovedExtension;

		// Every type returned for the two ranges is seeded with zero before the saved counts are
		// added, so types absent from the saved storage still have an entry.
		var range = Resource.GetTypeRange(0, 200).Concat(Resource.GetTypeRange(400, 500));
		foreach (var i in range)
			storage.Add((Resource.Type)i, 0);

		foreach (var pair in loadedData.Storage)
			storage.Increase((Resource.Type)pair.Key, pair.Value);

		// Each building type in the asset rules starts at a count of zero.
		foreach (var buildingsRules in _appController.assetsData.buildings)
			buildingCount.Add(buildingsRules.type, 0);

		currentOrders = new List<Order>();
		// Null saved orders leave an empty list rather than null.
		if (loadedData.Orders != null)
		{
			foreach (var data in loadedData.Orders)
			{
				currentOrders.Add(new Order(data));
			}
		}

		// The sequence number is taken only for the player's own city, not while visiting another
		// map. It is taken before LoadComplete, whose handler queues the saved events after it.
		if (!_userManager.isMapVisitMode)
		{
			PersistanceScript.Instance.LastSequenceNumber = loadedData.LastSequenceNumber;
		}

		// Raised last, once all fields, storage and orders are in place.
		if (LoadComplete != null)
			LoadComplete(this, null);
	}


	//to send PlayerEvent.ResourceArrvedHnadles
	public void UpdateGUI(Resource.Type type)
	{
		// Only gem and money have their own GUI events here; population and xp fall through to the
		// resource GUI, unlike in UpdateAppropriateGUI.
		switch (type)
		{
			case Resource.Type.gem:
				UpdateGemGUI();
				break;
			case Resource.Type.money:
				UpdateMoneyGUI();
				break;
			default:
				UpdateResourceGUI();
				break;
		}
	}

	public void UpdateAppropriateGUI(Resource.Type resource, bool hasAnimation = true)
	{
		switch (resource)
		{
			case Resource.Type.population:
				UpdatePopulationGUI(hasAnimation);
				break;
			case Resource.Type.gem:
				UpdateGemGUI(hasAnimation);
				break;
			case Resource.Type.money:
				UpdateMoneyGUI(hasAnimation);
				break;
			case Resource.Type.xp:
				UpdateXPGUI(hasAnimation);
				break;
			default:
				UpdateResourceGUI(hasAnimation);
				break;
		}
	}

	public void UpdatePopulationGUI(bool hasAnimation = true)
	{
		// Each of these GUI methods raises its event only when something is subscribed.
		if (PopulationGUIUpdate != null)
			PopulationGUIUpdate(this, new PlayerEvent.PlayerGUIUpdateArgs(hasAnimation));
	}

	public void UpdateResourceGUI(bool hasAnimation = true)
	{
		if (ResourceGUIUpdate != null)
			ResourceGUIUpdate(this, new PlayerEvent.PlayerGUIUpdateArgs(hasAnimation));
	}

	public void UpdateGemGUI(bool hasAnimation = true)
	{
		if (GemGUIUpdate != null)
			GemGUIUpdate(this, new PlayerEvent.PlayerGUIUpdateArgs(hasAnimation));
	}

	public void UpdateMoneyGUI(bool hasAnimation = true)
	{
		if (MoneyGUIUpdate != null)
			MoneyGUIUpdate(this, new PlayerEvent.PlayerGUIUpdateArgs(hasAnimation));
	}

	public void UpdateXPGUI(bool hasAnimation = true)
	{
		if (XpGUIUpdate != null)
			XpGUIUpdate(this, new PlayerEvent.PlayerGUIUpdateArgs(hasAnimation));
	}
}

/// <summary>
/// Only the fields marked with YAXLib attributes are serialized.
/// </summary>
[YAXLib.YAXSerializableType(FieldsToSerialize = YAXLib.YAXSerializationFields.AttributedFieldsOnly)]
public class ProfanitiesFilterData
{
	[YAXLib.YAXSerializeAs("profanitiesFilter")]
	[YAXLib.YAXCollection(YAXLib.YAXCollectionSerializationTypes.Recursive, EachElementName = "p")]
	public ProfanityFilterRules[] profanitiesFilter;

	public ProfanitiesFilterData()
	{
	}

	public static ProfanitiesFilterData Load(TextAsset text)
	{
		// DoNotThrow keeps serialization errors from throwing. The as cast gives null when the
		// result is not this type, so callers must expect null.
		var serializer = new YAXLib.YAXSerializer(typeof(ProfanitiesFilterData),
			YAXLib.YAXExceptionHandlingPolicies.DoNotThrow);
		ProfanitiesFilterData profanityFilterAsset;
		using (var sr = new System.IO.StringReader(text.text))
		{
			profanityFilterAsset = serializer.Deserialize(sr) as ProfanitiesFilterData;
		}

		return profanityFilterAsset;
	}

	public void Save(string path)
	{
		var serializer = new YAXLib.YAXSerializer(typeof(ProfanitiesFilterData),
			YAXLib.YAXExceptionHandlingPolicies.DoNotThrow);
		serializer.SerializeToFile(this, path);
	}
}
[YAXLib.YAXSerializableType(FieldsToSerialize = YAXLib.YAXSerializationFields.AttributedFieldsOnly)]
public class ProfanityFilterRules
{
	/// <summary>
	/// Both strings are written as XML attributes on each rule element.
	/// </summary>
	[YAXLib.YAXAttributeForClass]
	[YAXLib.YAXSerializeAs("profanity")]
	public string profanity;

	[YAXLib.YAXAttributeForClass]
	[YAXLib.YAXSerializeAs("filtered")]
	public string filtered;
}
