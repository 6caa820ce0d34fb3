using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One entry of the store, read from the rules script (store.@packs and store.@bundles): what it
/// costs, what it gives and how the shop shows it.
/// </summary>
/// <remarks>
/// A script entry is a map such as
/// [type: "exchange", icon: "pack-coin-1", cost: [name: "gem", value: 5],
///  outcomes: [money: [name: "money", value: 100, bonus: 0.2]]]
/// with the optional keys displayCost (the price text of a real-money pack), discount (a fraction),
/// originalCost (a cost map), originalCostKey (the store product of the original price) and url
/// (the page an offer opens).
/// </remarks>
public class StorePack
{
    public enum Type
    {
        none,
        /// <summary>A real-money pack of the shop tab, bought through the store's billing.</summary>
        purchase,
        /// <summary>Gems exchanged for money or products by the rules script.</summary>
        exchange,
        /// <summary>A link to an outside offer.</summary>
        offer,
        /// <summary>A real-money bundle of the bundles tab, priced by the store.</summary>
        iap
    }

    private readonly Dictionary<string, Variant> _source;

    public StorePack(string key, Dictionary<string, Variant> source)
    {
        _source = source;
        this.key = key;
        type = source.ContainsKey("type") ? ParseType(source["type"].AsString) : Type.none;
        icon = source.ContainsKey("icon") ? source["icon"].AsString : string.Empty;
        url = source.ContainsKey("url") ? source["url"].AsString : string.Empty;
        cost = source.ContainsKey("cost") && source["cost"].IsMap
            ? new Requirement(source["cost"].AsMap)
            : new Requirement(Resource.Type.currency.ToString(), 0);
        originalCost = source.ContainsKey("originalCost") && source["originalCost"].IsMap
            ? new Requirement(source["originalCost"].AsMap)
            : null;
        originalCostKey = source.ContainsKey("originalCostKey") ? source["originalCostKey"].AsString : string.Empty;
        displayCost = source.ContainsKey("displayCost") ? source["displayCost"].AsString : cost.count.ToString();
        discount = source.ContainsKey("discount") ? source["discount"].AsFloat : 0f;
        outcomes = source.ContainsKey("outcomes") && source["outcomes"].IsMap
            ? new Outcomes(source["outcomes"].AsMap)
            : new Outcomes(new Dictionary<string, Variant>());
    }

    public string key { get; private set; }

    public Type type { get; private set; }

    /// <summary>
    /// The sprite name; the shop views rename it on their own copies.
    /// </summary>
    public string icon { get; set; }

    public string url { get; private set; }

    public Requirement cost { get; private set; }

    /// <summary>
    /// The price before a sale, or null when the pack has none.
    /// </summary>
    public Requirement originalCost { get; private set; }

    public string originalCostKey { get; private set; }

    /// <summary>
    /// The price as the shop prints it for a real-money pack.
    /// </summary>
    public string displayCost { get; private set; }

    public float discount { get; private set; }

    public Outcomes outcomes { get; private set; }

    public bool haveBonusOnOutcomes
    {
        get { return outcomes.Any(x => x.bonus > 0f); }
    }

    /// <summary>
    /// A copy built again from the script entry, sharing nothing with this one; only the icon,
    /// which a view may have changed, is carried over.
    /// </summary>
    public StorePack Deepclone()
    {
        StorePack clone = new StorePack(key, _source);
        clone.icon = icon;
        return clone;
    }

    private static Type ParseType(string name)
    {
        Type parsed;
        return System.Enum.TryParse(name, out parsed) ? parsed : Type.none;
    }
}
