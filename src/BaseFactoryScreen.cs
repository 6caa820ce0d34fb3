/*
 * Serves as the base for factory building screens. It fills a product list from the factory's
 * state and refreshes the screen when production finishes. Set subscribes to the factory's
 * working-state changes, and RemoveListeners unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;

public class BaseFactoryScreen : LinkedMapElementScreen {

	public ListUI productListUI;

    void Start()
    {
        // Routes list item state changes to a virtual handler that subclasses can override.
        productListUI.ListItemsStateChange += ProductListUI_ListItemsStateChangeHandler;
	}

	protected virtual void ProductListUI_ListItemsStateChangeHandler(ItemPlaceHolder sender, ListEvent.ListItemStateChangeArgs args)
	{
	}

	public override void Set(ScreenArgs args = null)
	{
		base.Set(args);
        factory.WorkingStateChange += Factory_WorkingStateChangeHandler;
    }

    protected void CreateAvailabledPoductsList() 
    {
        // The list is cleared first. In states matched by neither branch, it stays empty.
        productListUI.Invalidate(true);
        ArrayList displayPpoducts = new ArrayList();
        // While waiting, or whenever more than one queue exists, products are listed up to and
        // including the first locked one. For example, [A, B(locked), C] shows A and B.
        if (factory.workingState == FactoryProduct.State.wait || factory.maxQueues > 1)
        {
            foreach (Product product in factory.availableProducts)
            {
                displayPpoducts.Add(product);
                if (product.locked)
                {
                    break;
                }
            }
            productListUI.data = displayPpoducts;
        }
        else if (factory.workingState == FactoryProduct.State.ready && factory.maxQueues == 1)
        {
            // When a single-queue factory is ready, only its tool item is shown.
            displayPpoducts.Add(Product.GetTool(factory));
            productListUI.data = displayPpoducts;
        }
    }

    protected void Factory_WorkingStateChangeHandler (Factory2 sender, FactoryEvent.FactoryStateArgs args)
	{
        // Refreshes only on the busy-to-ready change, not on other state changes.
        if (args.oldState == FactoryProduct.State.busy && args.newState == FactoryProduct.State.ready)
		{
            RefershElements();
        }
	}

    protected override void RemoveListeners()
	{
		base.RemoveListeners();
        if (this.factory == null) return;

        this.factory.WorkingStateChange -= Factory_WorkingStateChangeHandler;
    }

    public Factory2 factory
    {
        // Returns null when the building is not a Factory2.
        get { return building as Factory2; }
    }
}
