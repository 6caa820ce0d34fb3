/*
 * Factory screen without a queue, whose product list lets the player drag a product onto the
 * shared single draggable. Using that draggable triggers the navigator's overlay click.
 */
using UnityEngine.UI;

public class FactorySingleScreen : BaseFactoryScreen {
	FactoryAvailabledSingleItemRenderer selectedProductItem;

	protected override void RefershElements() {
		CreateAvailabledPoductsList();
	}

	protected override void ProductListUI_ListItemsStateChangeHandler(ItemPlaceHolder sender, ListEvent.ListItemStateChangeArgs args) {
		if(args.newState == BaseItemRenderer.States.down) {
			selectedProductItem = (FactoryAvailabledSingleItemRenderer)sender.itemRenderer;
			// A locked product is blocked only while the factory is in the wait state.
			if(factory.workingState == FactoryProduct.State.wait && selectedProductItem.product.locked == true) return;

			selectedProductItem.GetComponent<Image>().enabled = false;
			GUIUtils._singleDraggable.Init(factory, selectedProductItem.product);
			GUIUtils._singleDraggable.Used += new BaseProductDraggable.UsedHandler(Draggable_UsedHandler);
			GUIUtils._singleDraggable.Removed += new BaseProductDraggable.RemoveHandler(Draggable_RemovedHandler);
		}
	}
	private void Draggable_UsedHandler(BaseProductDraggable sender) {
		// Each draggable handler removes itself when it fires, and Removed shows the hidden item
		// image again.
		sender.Used -= new BaseProductDraggable.UsedHandler(Draggable_UsedHandler);
		_navigator.OverlayClicked();
	}
	protected void Draggable_RemovedHandler(BaseProductDraggable sender) {
		GUIUtils._singleDraggable.Removed -= new BaseProductDraggable.RemoveHandler(Draggable_RemovedHandler);
		selectedProductItem.GetComponent<Image>().enabled = true;
	}
}
