/*
 * A product icon that follows the pointer while it is dragged out of a Factory2. Init stores the
 * factory and product, shows the object, moves it to the mouse, locks camera panning and
 * subscribes to input move, input end and player level-up. Remove undoes each of those steps,
 * raises Removed and hides the object. Releasing the touch or levelling up both end the drag
 * through Remove.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaseProductDraggable : NorletraObject
{
    public delegate void UsedHandler(BaseProductDraggable sender);
    public delegate void RemoveHandler(BaseProductDraggable sender);

    /// <summary>
    /// These are plain delegate fields, not events, so assigning one with = replaces any handler
    /// already attached.
    /// </summary>
    public UsedHandler Used;
    public RemoveHandler Removed;

    internal Image _icon;
    internal Factory2 factory;
    internal Product _product;

    internal virtual void Init(Factory2 factory, Product product)
    {
        this.factory = factory;
        // The value goes through the product property, which loads the matching GUI sprite into
        // the icon.
        this.product = product;
        this.gameObject.SetActive(true);
        // The first position comes from Input.mousePosition. Later positions arrive through the
        // InputManager Moved handler.
        DragProduct(Input.mousePosition);
        // Remove releases this lock.
        _cameraPan.lockForProductDrag = true;
        _player.LevelUp += Player_LevelUpHandler;
        InputManager.instance.Ended += InputManager_EndedHandler;
        InputManager.instance.Moved += InputManager_MovedHandler;
    }

    protected virtual void InputManager_MovedHandler(object sender, InputEvent.TouchEventArgs args)
    {
        DragProduct(args.inputPosition);
    }

    protected virtual void InputManager_EndedHandler(object sender, InputEvent.TouchEventArgs args)
    {
        Remove();
    }

    protected virtual void Player_LevelUpHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        Remove();
    }

    void DragProduct(Vector3 inputPosition)
    {
        // The input position is written to the world position without conversion. It lines up with
        // the pointer only where screen and world coordinates match.
        _transform.position = inputPosition;
    }

    /// <summary>
    /// Hides this draggable and all the events that are registered in it.
    /// </summary>
    protected virtual void Remove()
    {
        // Each line reverses one subscription made in Init. Removing a handler that is not
        // attached has no effect in C#, but Removed still fires on every call.
        _cameraPan.lockForProductDrag = false;
        _player.LevelUp -= Player_LevelUpHandler;
        InputManager.instance.Ended -= InputManager_EndedHandler;
        InputManager.instance.Moved -= InputManager_MovedHandler;

        if (Removed != null)
        {
            Removed(this);
        }

        this.gameObject.SetActive(false);
    }

	protected void ReducedAnimation(Product product, Vector3 position)
	{
		Requirements outcomeReqs;
		// A product with no requirements, or whose first requirement is money, animates as one
		// unit of itself. For example, requirements of [money x100] give a single unit of the
		// product's name. Other products animate their own requirement list.
		if (product.requirements.Count == 0 || product.requirements[0].product.type == Resource.Type.money) {
			outcomeReqs = new Requirements () {
                new Requirement(product.name, 1)
			};
		} else
			outcomeReqs = product.requirements;

		GUIAnimator.Reduce(outcomeReqs, position, 0.7f);
	}
	
	internal virtual Product product {
		get {
			return _product;
		}
		set {
			// Assigning the same product again skips the sprite reload. Assigning null keeps the
			// previous sprite on the icon.
			if(_product == value)
				return;
			
			_product = value;

			if (_product != null) {
				icon.sprite = ResourceManager.GetSprite(_product.name, ResourceManager.AtlasName.gui);
			}
		}
	}

	protected Image icon {
		get {
			// The Image is looked up once and then cached.
			if (_icon == null) {
				_icon = GetComponent<Image>();
			}
			return _icon;
		}
	}
}
