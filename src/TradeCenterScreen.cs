using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The trade center's screen: the rules script's offers of the trade center (@offers) as store
/// packs. Taking one runs the script's OnOfferCollect, which pays its cost and gives its outcomes,
/// and keeps it in the player's profile as collected, so it shows so from then on.
/// </summary>
public class TradeCenterScreen : MapElementScreen
{
	private const string Collected = "collected";

	public ListUI offersList;

	void Start()
	{
		offersList.Change += OffersList_ChangedHandler;
	}

	/// <summary>
	/// A taken offer is listed under the key "collected", which the item renderer shows greyed.
	/// </summary>
	protected override void RefershElements()
	{
		offersList.data = new ArrayList(building.GetVariable("offers").AsMap
			.Select(x => new StorePack(_profileKeyValueManager.GetValue(x.Key) == Collected ? Collected : x.Key, x.Value.AsMap)).ToList());
	}

	private void OffersList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		StorePack pack = sender.selectedItem as StorePack;
		if (pack.key == Collected)
			return;

		ExecutionContext context = new ExecutionContext(building.typeString, null, "OnOfferCollect");
		context.Arguments["key"] = new Variant(pack.key);
		if (!_scriptEngine.FireCheck(context))
		{
			LogManager.instance.Alert("not_enough_resource", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite),
				LogManager.AlertPosition.top);
			return;
		}
		_scriptEngine.FireEvent(context);

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("key", pack.key);
		_networkManager.AddEvent("OnOfferCollect", parameters);
		_profileKeyValueManager.updateKey(pack.key, Collected);

		_player.UpdateGUI(pack.cost.product.type);
		foreach (Outcome outcome in pack.outcomes)
			_player.UpdateGUI(outcome.product.type);
		RefershElements();
	}

	public override void Closed()
	{
		base.Closed();
		offersList.Invalidate();
	}
}
