/*
 * A list item renderer that mirrors the state kept by an ItemPlaceHolder and turns pointer input
 * into changes of that state. Assigning placeHolder moves the OnStateChanged subscription to the
 * new placeholder. Every state change made there, including those set by the pointer handlers
 * here, comes back through StateChanged, which raises StateChange and is the hook subclasses
 * override. Pointer down sets the placeholder to down, pointer exit sets it back to normal, and a
 * click reports the index to the owning ListUI. Selected and disabled items are not changed.
 * currentState and index are both read from the placeholder.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseItemRenderer : NorletraObject, IItemRenderer, IPointerDownHandler, IPointerClickHandler, IPointerExitHandler
{
	/// <summary>
	/// The values are normal = 0, down = 1, selected = 2 and disabled = 3.
	/// </summary>
	public enum States 
	{
		normal    = 0,
		down,
		selected,
		disabled,
	}

	protected ItemPlaceHolder _placeHolder;
	[HideInInspector]
	public ListUI _owner;

    /// <summary>
    /// This field is refreshed from the virtual intractable property on each pointer down. The
    /// click and exit handlers test this stored value, not the property.
    /// </summary>
    private bool _intractable = true;
    public event ListEvent.ListItemStateChangeHandler StateChange;

	public ItemPlaceHolder placeHolder {
		get { return _placeHolder; }
		set {
            // Detaching from the previous placeholder stops its state changes from reaching this
            // renderer once it is bound elsewhere.
            if (_placeHolder != null) {
				_placeHolder.OnStateChanged -= PlaceHolder_StateChangedHandler;
			}

            _placeHolder = value;

            if (_placeHolder != null) {
				_placeHolder.OnStateChanged += PlaceHolder_StateChangedHandler;
			}
		}
	}

	private void PlaceHolder_StateChangedHandler(ItemPlaceHolder sender, ListEvent.ListItemStateChangeArgs args)
    {
        // The order is swapped on purpose: the event args carry the old state before the new one,
        // but StateChanged takes the new state first.
        StateChanged(args.newState, args.oldState);
    }
    		
    public virtual void SetData(object data)
	{
	}

	public virtual void OnDestroy() 
	{
		// Going through the setter removes the subscription on the placeholder when the renderer
		// is destroyed.
		placeHolder = null;

	}

	// base class uses this method only as an event invoker
	// child classes should overdide this method so that they
	// can animate base on different states
	public virtual void StateChanged(States newState, States oldState)
	{
        if (StateChange != null)
        {
            StateChange(this, new ListEvent.ListItemStateChangeArgs(oldState, newState));
        }
	}

	#region IPointer Event Handlers Implementation

	public virtual void OnPointerDown(PointerEventData eventData) {

        // Reading through the virtual property lets a subclass override decide whether the item
        // reacts. The result is kept for the click and exit handlers that follow.
        _intractable = intractable;
        if (!_intractable)
        {
            return;
        }

		// The null test has to come first, because currentState reads the placeholder without
		// checking it.
		if (placeHolder != null && currentState != States.selected && currentState != States.disabled) {
			placeHolder.currentState = States.down;
		}
		
	}

	public virtual void OnPointerClick(PointerEventData eventData) {

        if (!_intractable)
        {
            return;
        }

		if (_owner != null)
        {
			_owner.ItemClicked(index, true);
		}
	}

	public virtual void OnPointerExit(PointerEventData eventData) {

        if (!_intractable || placeHolder == null)
        {
            return;
        }
        
		// Selected and disabled items keep their state when the pointer leaves, so the effect of a
		// press is undone only for normal and down items.
		if (currentState != States.selected && currentState != States.disabled) {
            placeHolder.currentState = States.normal;
		}
	}

	#endregion

	public States currentState {
	    get {
	        // There is no null check here, so callers must make sure a placeholder is assigned.
	        return _placeHolder.currentState;
	    }
	}

	public int index {
		get {
            // With no placeholder the getter logs a warning and returns 0, which cannot be told
            // apart from the first item's index.
            if (_placeHolder == null) {
				Debug.LogWarning("Place holder is null while trying to get index!");
				return 0;
			}
			return _placeHolder.index;
		}
	}

    public virtual bool intractable
    {
        get { return _intractable; }
        set { _intractable = value; }
    }
}
