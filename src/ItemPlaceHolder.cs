using UnityEngine;

/// <summary>
/// One cell of a ListUI: holds the entry's index and list state, and carries an item renderer only
/// while the cell lies in the list's view. Renderers come from the list's pool when the cell comes
/// into view and go back to it when the cell leaves.
/// </summary>
public class ItemPlaceHolder : NorletraObject
{
	public event ListEvent.ListItemPlaceHolderStateChangeHandler OnStateChanged;

	public int index;
	internal ListUI owner;
	public BaseItemRenderer itemRenderer;
	internal bool _visible;

	private BaseItemRenderer.States _currentState = BaseItemRenderer.States.normal;

	/// <summary>
	/// A new cell: an object of that name carrying only the placeholder.
	/// </summary>
	public static ItemPlaceHolder Instantiate(string name)
	{
		return new GameObject(name).AddComponent<ItemPlaceHolder>();
	}

	/// <summary>
	/// Removes the whole cell object, not only this component, so no empty cell is left in the
	/// list's layout.
	/// </summary>
	public static void Destroy(ItemPlaceHolder placeHolder)
	{
		Object.Destroy(placeHolder.gameObject);
	}

	/// <summary>
	/// Kept here rather than on the renderer, so the state survives while the cell is out of view.
	/// Setting the state it already has raises nothing.
	/// </summary>
	public BaseItemRenderer.States currentState
	{
		get { return _currentState; }
		set
		{
			if (_currentState == value)
			{
				return;
			}
			BaseItemRenderer.States oldState = _currentState;
			_currentState = value;
			if (OnStateChanged != null)
			{
				OnStateChanged(this, new ListEvent.ListItemStateChangeArgs(oldState, value));
			}
		}
	}

	/// <summary>
	/// The cell is in view when its position lies inside the list's clip rect, which the list
	/// widens by half a cell on every side, so a cell partly in view counts.
	/// </summary>
	public void UpdateVisiblity()
	{
		Rect clip = owner.scrollRect;
		Vector3 position = _transform.position;
		SetVisible(position.x >= clip.xMin && position.x <= clip.xMax && position.y >= clip.yMin && position.y <= clip.yMax);
	}

	public void SetVisible(bool visible)
	{
		if (visible == _visible)
		{
			return;
		}
		if (visible)
		{
			itemRenderer = owner.InstantiateItem(this);
			_visible = true;
		}
		else
		{
			// The list parks the renderer in its pool and clears _visible.
			owner.DestroyItem(itemRenderer);
			itemRenderer = null;
		}
	}
}
