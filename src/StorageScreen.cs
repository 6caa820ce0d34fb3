using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The warehouse's screen: each product the player holds with its count, and how full the
/// warehouse is. A product opens the dealer's popup, which sells some of it.
/// </summary>
public class StorageScreen : MapElementScreen
{
	public ListUI storageList;
	public TextLocalization capacityText;

	void Start()
	{
		storageList.Change += StorageList_ChangeHandler;
	}

	protected override void RefershElements()
	{
		ArrayList products = new ArrayList();
		foreach (Product product in Product.GetAll())
		{
			if (product.isProduct && product.numAvailables > 0)
				products.Add(new Requirement(product, product.numAvailables));
		}
		storageList.Invalidate(false);
		storageList.data = products;
		capacityText.SetText(false, _player.storageCurrentCapacity + "/" + _player.storageMaxCapacity);
	}

	void StorageList_ChangeHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["storage"] = building;
		data["requirment"] = args.selectedItem;
		BaseConfirmPopup popup = (BaseConfirmPopup)_popupManager.Add(PopupManager.PopupType.systemSell, data);
		popup.OnAccept += SystemSellPopup_AcceptHandler;
	}

	void SystemSellPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		RefershElements();
	}
}
