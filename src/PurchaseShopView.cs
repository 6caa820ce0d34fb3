/*
 * Lists offer and purchase packs as deep clones with renamed icons. Selecting a purchase pack buys
 * it through PurchaseManager, and selecting an offer pops the view and opens the pack's URL. Open
 * attaches the list handlers, StartClosing detaches the change handler and Closed invalidates the
 * list.
 */
using System.Collections;
using System.Linq;
using Analytics;
using com.brimelio.ExceptionHandler;
using Thrift;
using UnityEngine;

public class PurchaseShopView : XameenObject
{
	[SerializeField]
	private ListUI shopItemsList;
	private GetPurchaseTokenResult purchaseTokenResult;

	public void Open()
	{
		shopItemsList.InitializeCompeleted += ShopItemsList_InitializeCompeletedHandler;
		shopItemsList.Change += ShopItemsList_ChangedHandler;

		var packs = _purchaseManager.packs.Select(x => x.Deepclone()).ToList();
		// Every pack type other than offer and purchase is removed.
		packs.RemoveAll( x => x.type != StorePack.Type.offer && x.type!=StorePack.Type.purchase); //remove all the packs except offer packs and purchase packs
		packs.ForEach(x => x.icon = x.icon.Replace("pack-","pack-new-"));
		shopItemsList.data = new ArrayList(packs);
	}

	public void ScreenPushTransitionCompleted() => shopItemsList.SetVisibilityForScrollableItems();

	private void ShopItemsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		var pack = sender.selectedItem as StorePack;
		
		MonoSingleton<Flurry>.Instance.LogEvent("OnStorePackClicked", new System.Collections.Generic.Dictionary<string, string> { { "packType", pack?.type.ToString() } });

		switch (pack.type)
		{
			case StorePack.Type.purchase:
				// The view pops only on a true purchase result outside the AppStore market.
				if (PurchaseManager.instance.Purchase(pack) && _appController.market!=AppConfig.Market.AppStore) 
					_navigator.Pop();
				break;
			
			case StorePack.Type.offer:
				// The view is popped before the URL opens.
				_navigator.Pop();
				GUIUtils.OpenURL(pack.url);
				break;
		}
	}

	private void ShopItemsList_InitializeCompeletedHandler(ListUI sender)
	{
		// Runs once per Open, making scrollable items visible and scrolling to the top.
		shopItemsList.InitializeCompeleted -= ShopItemsList_InitializeCompeletedHandler;
		shopItemsList.SetVisibilityForScrollableItems();
		shopItemsList.scrollTo(0);
	}

	public void StartClosing() => shopItemsList.Change -= ShopItemsList_ChangedHandler;

	public void Closed() => shopItemsList.Invalidate();
}
