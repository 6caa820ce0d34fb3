/*
 * Turns one product drag into actions on factories. The drag does nothing until it passes over the
 * factory it started from. After that, each factory it crosses that matches the source's type, is
 * in normal state and has the working state captured at Init is used once. A waiting factory
 * starts producing the product, and a ready one collects storage slot 0. The Used event fires once
 * per factory.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleProductDraggable : BaseProductDraggable
{
	private Camera uiCamera;

	private List<Factory2> _usedFactories;
	public List<Factory2> usedFactories
	{
		get
		{
			if (_usedFactories == null)
			{
				_usedFactories = new List<Factory2>();
			}

			return _usedFactories;
		}
	}

	/// <summary>
	/// Working state of the source factory at Init; only factories in the same state take part.
	/// </summary>
	private FactoryProduct.State workingState = FactoryProduct.State.wait;
	private bool startOperation = false;
	
	internal override void Init (Factory2 factory, Product product)
	{
		base.Init (factory, product);

		workingState = factory.workingState;
		startOperation = false;
		usedFactories.Clear ();
	}

	protected override void InputManager_MovedHandler (object sender, InputEvent.TouchEventArgs args)
	{
		base.InputManager_MovedHandler (sender, args);

		if (!this._cameraPan.HasRaycastHit (args.inputPosition))
		{
			return;
		}

		TileData tile = this._tileManager2.GetTile (this._cameraPan.raycastHit.point);
		if (tile.mapElement == null || !(tile.mapElement is Factory2))
		{
			return;
		}

		Factory2 targetFactory = tile.mapElement as Factory2;
		// Until the pointer first reaches the source factory, other factories are ignored.
		if (!this.startOperation)
		{
			if (targetFactory != factory)
			{
				return;
			}
			else
			{
				this.startOperation = true;
			}
		}

		if (targetFactory != null && targetFactory.type == factory.type && targetFactory.state == MapElement.State.normal && workingState == targetFactory.workingState)
		{	
			// Prevents the dragging workflow from re-checking an already used factory.
			Factory2 proceedTo = this.usedFactories.Find (delegate (Factory2 f) {
				return f.id == targetFactory.id;
			});
			if (proceedTo != null)
			{
				return;
			}

			if (Used != null)
			{
				Used (this);
			}
			this.usedFactories.Add (targetFactory);
			
			if (targetFactory.workingState == FactoryProduct.State.wait)
			{
				// If production fails, the draggable is removed and the drag ends.
				if (!targetFactory.Produce (product, null))
				{
					Remove ();
					return;
				}
				
				this.ReducedAnimation (product, targetFactory._transform.position);
				this._player.UpdateMoneyGUI (true);
			}
			else if (targetFactory.workingState == FactoryProduct.State.ready)
			{
				FactoryProduct factoryProduct = targetFactory.storage [0].product;
				if (targetFactory.Collect (0))
				{
					GUIAnimator.Achieve(factoryProduct.type, 1, this._transform.position, 1.5f);
					GUIAnimator.Achieve(Resource.Type.xp, factoryProduct.xp, this._transform.position, 1.5f);
				}
			}
		}
	}
	
	internal override Product product 
	{
		get
		{
			return _product;
		}
		
		set
		{
			// Setting the same product again skips the sprite lookup; the icon uses the product
			// name plus "Req".
			if (_product == value)
			{
				return;
			}

			_product = value;
			
			if (_product != null)
			{
				this.icon.sprite = ResourceManager.GetSprite (_product.name + "Req");
			}
		}
	}
}
