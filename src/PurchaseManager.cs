using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The store's side of the game: the packs and bundles the rules script sells, the running sale,
/// paying with gems, and buying real-money packs through the store's billing (UnityIAPManager),
/// whose paid reply must match the request before anything is granted.
/// </summary>
public class PurchaseManager : NorletraObject
{
    private const string StoreInstance = "store";

    /// <summary>
    /// The purchase state of a paid purchase in a billing reply.
    /// </summary>
    private const int PurchaseStatePurchased = 0;

    private static PurchaseManager _instance;

    private List<StorePack> _packs;
    private List<StorePack> _bundles;
    private List<string> _singleUseBundlePacksList;
    private TimeManager _timeManager;

    /// <summary>
    /// Raised every second with the seconds left of the running sale as the offset; 0 once it
    /// has ended.
    /// </summary>
    public event Events.TimeChangeHandler SpecialTimeChange;

    public static PurchaseManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PurchaseManager>();
            return _instance;
        }
    }

    /// <summary>
    /// The shop's packs (purchase, exchange and offer), in the script's order.
    /// </summary>
    public List<StorePack> packs
    {
        get
        {
            if (_packs == null)
                _packs = ReadPacks("@packs");
            return _packs;
        }
    }

    /// <summary>
    /// The real-money bundles of the bundles tab, in the script's order.
    /// </summary>
    public List<StorePack> bundles
    {
        get
        {
            if (_bundles == null)
                _bundles = ReadPacks("@bundles");
            return _bundles;
        }
    }

    /// <summary>
    /// Keys of the bundles a player may buy only once.
    /// </summary>
    public List<string> singleUseBundlePacksList
    {
        get
        {
            if (_singleUseBundlePacksList == null)
            {
                Variant list = _scriptEngine.GetVariable("@singleUseBundles", new ExecutionContext(StoreInstance));
                _singleUseBundlePacksList = list.IsMap ? list.AsMap.Values.Select(x => x.AsString).ToList() : new List<string>();
            }
            return _singleUseBundlePacksList;
        }
    }

    /// <summary>
    /// True while the sale the script announces (store.@specialSellingEndTime, a Unix time) runs.
    /// </summary>
    public bool inSpecialSelling
    {
        get { return specialSellingRemainingTime > 0; }
    }

    /// <summary>
    /// True while the sale runs and some pack is sold below its original price.
    /// </summary>
    public bool haveSaleOnPrice
    {
        get
        {
            return inSpecialSelling && packs.Concat(bundles).Any(x => x.originalCost != null && x.originalCost.count != x.cost.count);
        }
    }

    /// <summary>
    /// The name of the money real-money packs are priced in, in the player's language.
    /// </summary>
    public string currentCurrency
    {
        get { return " " + _localization.GetString(Resource.Type.currency.ToString()); }
    }

    private int specialSellingRemainingTime
    {
        get
        {
            int end = _scriptEngine.GetVariable("@specialSellingEndTime", new ExecutionContext(StoreInstance)).AsInt;
            return Math.Max(0, end - TimeManagerCore.UtcNowTimestamp);
        }
    }

    private void OnEnable()
    {
        _timeManager = TimeManager.instance;
        _timeManager.SecondPulse += TimeManager_SecondPulseHandler;
    }

    private void OnDisable()
    {
        // The time manager may already be gone when the app is torn down.
        if (_timeManager != null)
            _timeManager.SecondPulse -= TimeManager_SecondPulseHandler;
        _timeManager = null;
    }

    private void Start()
    {
        // The store is asked for the details (prices) of every real-money product.
        UnityIAPManager.instance.QueryInventory(packs.Concat(bundles)
            .Where(x => x.type == StorePack.Type.purchase || x.type == StorePack.Type.iap)
            .Select(x => x.key));
    }

    private void TimeManager_SecondPulseHandler(TimeManager sender, Events.TimeChangeEventArgs args)
    {
        if (SpecialTimeChange != null)
            SpecialTimeChange(sender, new Events.TimeChangeEventArgs(args.utcNow, specialSellingRemainingTime));
    }

    /// <summary>
    /// The highest bonus of the packs, as a percentage: a discount or an outcome's bonus of 0.25
    /// gives 25.
    /// </summary>
    public int GetHighestBonusRate()
    {
        float highest = 0f;
        foreach (StorePack pack in packs.Concat(bundles))
        {
            highest = Mathf.Max(highest, pack.discount);
            foreach (Outcome outcome in pack.outcomes)
                highest = Mathf.Max(highest, outcome.bonus);
        }
        return (int)Math.Round(highest * 100f);
    }

    public bool HasEnoughGems(int gemCount)
    {
        return _player.pearl >= gemCount;
    }

    /// <summary>
    /// Takes the gems from the player when there are enough; otherwise takes nothing and opens the
    /// shop to buy more.
    /// </summary>
    public bool TryToConsumeGem(int gemCount)
    {
        if (!HasEnoughGems(gemCount))
        {
            _navigator.Push(Navigator.ScreenType.purchase);
            return false;
        }
        if (gemCount > 0)
        {
            _player.RemoveResource(new Requirement(Resource.Type.gem.ToString(), gemCount));
            _player.UpdateGemGUI();
        }
        return true;
    }

    /// <summary>
    /// Buys a real-money pack through the store's billing. The pack's outcomes are granted only
    /// when the store's reply is a paid purchase of this very request (its product and the
    /// payload sent with it); true then. Anything else grants nothing, alerts and gives false.
    /// </summary>
    public bool Purchase(StorePack pack)
    {
        if (pack.type != StorePack.Type.purchase && pack.type != StorePack.Type.iap)
            return false;

        string developerPayload = Guid.NewGuid().ToString("N");
        IABPurchaseResult result = UnityIAPManager.instance.BuyProduct(pack.key, developerPayload);
        if (!IsPaidPurchaseOf(result, pack.key, developerPayload))
        {
            Debug.Log("Purchase of " + pack.key + " not paid: " + result.response + " " + result.message);
            LogManager.instance.Alert("purchase_failed", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite),
                LogManager.AlertPosition.top);
            return false;
        }

        Grant(pack, result.data);
        return true;
    }

    private static bool IsPaidPurchaseOf(IABPurchaseResult result, string productId, string developerPayload)
    {
        return result.response == UnityIAPManager.BILLING_RESPONSE_RESULT_OK
            && result.data.purchaseState == PurchaseStatePurchased
            && result.data.productId == productId
            && result.data.developerPayload == developerPayload
            && !string.IsNullOrEmpty(result.data.purchaseToken);
    }

    /// <summary>
    /// Adds each outcome with its bonus (count 10 with bonus 0.25 gives 12), marks a single-use
    /// bundle as bought and reports the purchase, with its token, to the server.
    /// </summary>
    private void Grant(StorePack pack, Purchase purchase)
    {
        foreach (Outcome outcome in pack.outcomes)
        {
            int count = outcome.count + (int)Math.Floor(outcome.count * outcome.bonus);
            _player.AddResource(new Requirement(outcome.product, count));
            _player.UpdateGUI(outcome.product.type);
        }

        if (singleUseBundlePacksList.Contains(pack.key) && !_player.loadedData.PurchasedSingleUseBundles.Contains(pack.key))
            _player.loadedData.PurchasedSingleUseBundles.Add(pack.key);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("key", pack.key);
        parameters.Add("orderId", purchase.orderId);
        parameters.Add("purchaseToken", purchase.purchaseToken);
        parameters.Add("cgem", _player.pearl.ToString());
        _networkManager.AddEvent("OnPurchase", parameters);
    }

    /// <summary>
    /// The entries of a store map attribute as packs; none when the script has no such map.
    /// </summary>
    private List<StorePack> ReadPacks(string attribute)
    {
        Variant map = _scriptEngine.GetVariable(attribute, new ExecutionContext(StoreInstance));
        if (!map.IsMap)
            return new List<StorePack>();
        return map.AsMap.Where(x => x.Value.IsMap).Select(x => new StorePack(x.Key, x.Value.AsMap)).ToList();
    }
}
