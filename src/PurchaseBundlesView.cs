/*
 * Fills the bundles tab with single-use bundles followed by exchange packs, or shows a localized
 * notice in place of the list when the player is below level 5. Open attaches the list handlers.
 * Selecting an exchange pack asks the script engine whether the exchange may run, then opens a
 * confirm popup whose accept handler fires the exchange. Selecting an iap or purchase pack goes
 * through PurchaseManager. StartClosing detaches the change handler and Closed invalidates the
 * list.
 */
using System.Collections;
using System.Linq;
using Analytics;
using UnityEngine;

public class PurchaseBundlesView : XameenObject
{
	[SerializeField] private ListUI bundlesItemsList;
	public TextLocalization bundlesNotAvailable;

	public void Open()
	{
		// Below level 5 no handlers are attached, so nothing in the list reacts to selection.
		if (_player.level < 5)
		{
			bundlesNotAvailable.gameObject.SetActive(true);
			bundlesNotAvailable.SetText(true, "bundles_not_available");
			bundlesItemsList.gameObject.SetActive(false);
		}
		else
		{
			bundlesNotAvailable.gameObject.SetActive(false);
			bundlesItemsList.gameObject.SetActive(true);
			
			// Both handlers are added on every Open that reaches this branch. The initialize
			// handler removes itself, but the change handler is removed only in StartClosing.
			bundlesItemsList.InitializeCompeleted += BundleItemsList_InitializeCompeletedHandler;
			bundlesItemsList.Change += BundleItemsList_ChangedHandler;

			// Filtering and icon renaming act on the list returned by Deepclone, not on
			// _purchaseManager.packs.
			var packs = _purchaseManager.packs.Select(x => x.Deepclone()).ToList();

			packs.RemoveAll(x => x.type != StorePack.Type.exchange); //remove all the pack except exchange
			// Every "pack-" in the icon name becomes "pack-new-", so "pack-gold" turns into
			// "pack-new-gold".
			packs.ForEach(x => x.icon = x.icon.Replace("pack-", "pack-new-"));

			var data = new ArrayList();

			var singleUseBundls = _purchaseManager.bundles.Select(x => x.Deepclone()).ToList();

			// A bundle is dropped only when the player has bought it and it is also in the
			// single-use list. Bought bundles that are not single-use stay.
			singleUseBundls.RemoveAll(	x => _player.loadedData.PurchasedSingleUseBundles.Contains(x.key) && _purchaseManager.singleUseBundlePacksList.Contains(x.key));
			// Bundles are added before packs, so they come first in the list.
			data.AddRange(singleUseBundls);
			data.AddRange(packs);
			
			bundlesItemsList.data = new ArrayList(data);
		}
	}
	

	public void ScreenPushTransitionCompleted() => bundlesItemsList.SetVisibilityForScrollableItems();

	private void BundleItemsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		var pack = sender.selectedItem as StorePack;

		
		MonoSingleton<Flurry>.Instance.LogEvent("OnStorePackClicked", new System.Collections.Generic.Dictionary<string, string> { { "packType", pack?.type.ToString() } });

		switch (pack.type)
		{
			case StorePack.Type.exchange:
				var context = new ExecutionContext("store", null, "OnExchange");
				
				context.Arguments["key"] = new Variant(pack.key);

				// When the check fails, at most one reason is shown: pearls are checked first,
				// then storage. For example, storage 90 plus outcomes 20 against capacity 100
				// gives 110 > 100, which raises warehouse_full. Packs with a money outcome skip
				// the storage test, and if neither test matches the handler returns with no alert.
				if (!_scriptEngine.FireCheck(context))
				{ 
					if (_player.pearl < pack.cost.count)
						LogManager.instance.Alert("not_enough_resource", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite),
							LogManager.AlertPosition.top);
					else if(!PackContainsMoney(pack) && _player.storage.sum + pack.outcomes.sum > _player.storageMaxCapacity)
						LogManager.instance.Alert("warehouse_full", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite),
							LogManager.AlertPosition.top);
					
					return;
				}

				var arguments = new System.Collections.Generic.Dictionary<string, object>();
				arguments["overlayEnabled"] = true;
				arguments["title"] = "exchange_popup_header";
				arguments["payload"] = new System.Collections.Generic.Dictionary<string, object> { { "pack", pack } };
				var popup = (ExchangePopup)_popupManager.Add(PopupManager.PopupType.exchange, arguments);
				// The popup's accept handler unsubscribes itself when it runs.
				popup.OnAccept += ConfirmExchangePopup_AcceptHandler;
				break;
			
			case StorePack.Type.iap:
			case StorePack.Type.purchase:
				// The view pops only when Purchase returns true and the market is not AppStore.
				if (PurchaseManager.instance.Purchase(pack) && _appController.market!=AppConfig.Market.AppStore) 
					_navigator.Pop();
				break;
		}
	}

	/// <summary>
	/// Returns true at the first outcome whose product is money, and false for a pack with no
	/// outcomes.
	/// </summary>
	private bool PackContainsMoney(StorePack pack)
	{
		foreach (var outcome in pack.outcomes)
		{
			if (outcome.product.type == Resource.Type.money)
				return true;
		}

		return false;
	}

	private void ConfirmExchangePopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		// Detaching first means this handler runs Exchange at most once per popup.
		sender.OnAccept -= ConfirmExchangePopup_AcceptHandler;
		Exchange(args.payload["pack"] as StorePack);
	}

	private void Exchange(StorePack pack)
	{
		// The same OnExchange context that FireCheck tested earlier is now fired with FireEvent.
		var context = new ExecutionContext("store", null, "OnExchange");
		context.Arguments["key"] = new Variant(pack.key);
		_scriptEngine.FireEvent(context);

		var parameters = new System.Collections.Generic.Dictionary<string, string>();
		parameters.Add("key", pack.key.ToString());

		// Gem costs also report the cost and the player's pearl count, read after the event has
		// fired.
		if (pack.cost.product.type == Resource.Type.gem)
		{
			parameters.Add("gems", pack.cost.count.ToString());
			parameters.Add("cgem", _player.pearl.ToString());
		}

		_networkManager.AddEvent("OnExchange",parameters);

		// Refreshes the GUI for the cost resource and then for each outcome resource.
		_player.UpdateGUI(pack.cost.product.type);

		foreach (var outcome in pack.outcomes)
			_player.UpdateGUI(outcome.product.type);
	}

	private void BundleItemsList_InitializeCompeletedHandler(ListUI sender)
	{
		// Runs once per Open, making scrollable items visible and scrolling back to the first
		// item.
		bundlesItemsList.InitializeCompeleted -= BundleItemsList_InitializeCompeletedHandler;
		bundlesItemsList.SetVisibilityForScrollableItems();
		bundlesItemsList.scrollTo(0);
	}

	public void StartClosing() => bundlesItemsList.Change -= BundleItemsList_ChangedHandler;

	internal void Closed() => bundlesItemsList.Invalidate();
}
