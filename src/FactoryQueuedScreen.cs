/*
 * Screen for a factory with a production queue and a storage area, each shown as a list of slots,
 * plus a progress bar and a list of products that can be dragged into the queue. Set redraws
 * everything and subscribes to the factory's data-update and storage-full events, which
 * RemoveListeners drops again. Every data update redraws the lists. Clicking a locked slot buys
 * another slot, and a custom event on a full storage slot collects its product and plays reward
 * animations.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FactoryQueuedScreen : BaseFactoryScreen {
	public GameObject container;
	public ListUI storageListUI;
	public ListUI productlineListUI;
	public ProducerProgressbar producerUI;
	FactoryAvailabledQueueItemRenderer selectedProductItem;

	/// <summary>
	/// List handlers are attached once here, while the factory handlers are attached on each Set.
	/// </summary>
	public override void Awake() {
		base.Awake();

		ownerPosOffset = new Vector2(-100, 0);

		productlineListUI.Change += new ListEvent.ListEventHandler(ProductlineListUI_ChangeHandler);
		storageListUI.Change += new ListEvent.ListEventHandler(StorageListUI_ChangeEventsHandler);
		storageListUI.CustomEvent += new ListEvent.ListCustomEventHandler(StorageListUI_CustomEventHandler);
	}
	public override void Open(ScreenArgs args = null) {
		base.Open(args);

		// The container starts at half size and grows to full size over 0.3 seconds, after a 0.3
		// second delay.
		container.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		iTween.ScaleTo(container, iTween.Hash("x", 1, "y", 1, "time", 0.3f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutBack));
	}
	public override void Set(ScreenArgs args = null) {
		base.Set(args);
		RefershUI();

		factory.DataUpdate += new FactoryEvent.DataUpdateHandler(Factory_DataUpdateHandler);
		factory.StorageIsFull += new FactoryEvent.StorageFullHandler(Factory_StorageIsFullHandler);

		FactorySlotStorageItemRenderer.LAST_COLLECTED_INDEX = -1;
	}
	private void Factory_StorageIsFullHandler(Factory2 sender) {
		LogManager.instance.Alert("factory_free_storage_not_found", LogManager.Type.info, new Color(), LogManager.AlertPosition.top);
	}
	private void Factory_DataUpdateHandler(Factory2 sender) {
		RefershUI();
	}
	private void RefershUI() {
		CreateAvailabledPoductsList();

		productlineListUI.Invalidate(true);
		// Each list is invalidated before it receives a fresh ArrayList copied from the factory's
		// collection.
		productlineListUI.data = new ArrayList(factory.productLine);
		storageListUI.Invalidate(true);
		storageListUI.data = new ArrayList(factory.storage);

		producerUI.Init(factory);
	}

	protected override void ProductListUI_ListItemsStateChangeHandler(ItemPlaceHolder sender, ListEvent.ListItemStateChangeArgs args) {
		if(args.newState == BaseItemRenderer.States.down) {
			selectedProductItem = (FactoryAvailabledQueueItemRenderer)sender.itemRenderer;
			// Locked products cannot be dragged. The item's image is hidden while its draggable is
			// out and is shown again when the draggable reports Removed.
			if(selectedProductItem.product.locked == true) return;

			selectedProductItem.GetComponent<Image>().enabled = false;
			GUIUtils._queueDraggable.Init(factory, selectedProductItem.product);
			GUIUtils._queueDraggable.Removed += new BaseProductDraggable.RemoveHandler(Draggable_RemovedHandler);
		}
	}
	protected void Draggable_RemovedHandler(BaseProductDraggable sender) {
		// The handler unsubscribes itself so that repeated drags do not stack handlers on the
		// shared draggable.
		GUIUtils._queueDraggable.Removed -= new BaseProductDraggable.RemoveHandler(Draggable_RemovedHandler);
		selectedProductItem.GetComponent<Image>().enabled = true;
	}

	private void ProductlineListUI_ChangeHandler(ListUI sender, ListEvent.ListChangeEventArgs args) {
		if(((FactorySlot)args.selectedItem).state == FactorySlot.State.locked) {
			factory.IncreaseQueue();
		}
	}
	private void StorageListUI_ChangeEventsHandler(ListUI sender, ListEvent.ListChangeEventArgs args) {
		if(((FactorySlot)args.selectedItem).state == FactorySlot.State.locked) {
			factory.IncreaseStorage();
		}
	}
	private void StorageListUI_CustomEventHandler(ListUI sender, ListEvent.ListCustomEventArgs args) {
		FactorySlot collectFactorySlot = args.selectedItem as FactorySlot;
		// Only full slots are collected, and only while the screen is opened. When Collect
		// succeeds, one unit of the product and its xp are animated from the position passed in
		// args.data.
		if(collectFactorySlot.state != FactorySlot.State.full || opened == false) return;

		if(factory.Collect(args.selectedIndex) == true) {
			Vector3 origParent = (Vector3)args.data;
			GUIAnimator.Achieve(collectFactorySlot.product.type, 1, origParent, 1.5f, 0.0f, false);
			GUIAnimator.Achieve(Resource.Type.xp, collectFactorySlot.product.xp, origParent, 1.5f, 0.0f, false);
		}
	}
	public override void Closed() {
		producerUI.Close(factory);
		base.Closed();
	}
	protected override void RemoveListeners() {
		// The base listeners and the storage-full and data-update handlers are removed here.
		base.RemoveListeners();
		if(factory != null) factory.StorageIsFull -= new FactoryEvent.StorageFullHandler(Factory_StorageIsFullHandler);
		if(factory != null) factory.DataUpdate -= new FactoryEvent.DataUpdateHandler(Factory_DataUpdateHandler);
	}
}
