/*
 * Defines argument classes and delegates for list UI events: item renderer state, list selection,
 * custom list events, placeholder state, initialization and friend-list header sorting.
 * ListCustomEventArgs extends ListChangeEventArgs, so a handler written for the base args can
 * receive it, and can cast it to read the extra data field. ListItemStateChangeArgs is reused by
 * the BaseItemRenderer and ItemPlaceHolder state handlers.
 */
using System;

public class ListEvent
{
	#region --- ListItem ---

	public class ListItemStateChangeArgs : EventArgs
	{
		public BaseItemRenderer.States oldState;
		public BaseItemRenderer.States newState;
		public ListItemStateChangeArgs (BaseItemRenderer.States oldState, BaseItemRenderer.States newState)
		{
			this.oldState = oldState;
			this.newState = newState;
		}
	}

	public delegate void ListItemStateChangeHandler(BaseItemRenderer sender, ListItemStateChangeArgs args);
	#endregion

	#region --- ListUI ---

	/// <summary>
	/// Declared before its base class; C# allows this, since the order of nested types within a
	/// class does not matter.
	/// </summary>
	public class ListCustomEventArgs : ListChangeEventArgs
	{
		public object data;
		public ListCustomEventArgs (int selectedIndex, object selectedItem, object data = null) : base (selectedIndex, selectedItem)
		{
			this.data = data;
		}

	}

	public delegate void ListCustomEventHandler (ListUI sender, ListCustomEventArgs args);

	public class ListChangeEventArgs : EventArgs
	{
		public int 								selectedIndex;
		public object							selectedItem;
		public ListChangeEventArgs (int selectedIndex, object selectedItem)
		{
			this.selectedIndex = selectedIndex;
			this.selectedItem = selectedItem;
		}

	}

	/// <summary>
	/// ListEventHandler and ListItemSelectHandler have identical signatures but are distinct
	/// delegate types, so an instance of one cannot be assigned to the other without wrapping.
	/// </summary>
	public delegate void ListEventHandler (ListUI sender, ListChangeEventArgs args);
	public delegate void ListItemSelectHandler (ListUI sender, ListChangeEventArgs args);

	#endregion

	#region --- ListItemPlaceHolder ---

	public delegate void ListItemPlaceHolderStateChangeHandler (ItemPlaceHolder sender, ListItemStateChangeArgs args);

	#endregion

	#region --- Initialize ---

    public delegate void InitializeCompeleted (ListUI sender);
	#endregion

	#region --- FriendList ---

	public class FriendListGroupHeaderChangeArgs : EventArgs
	{
		public FriendMeasure.Category category;
		public bool ascend;
		/// <summary>
		/// ascend is stored as given alongside the chosen category.
		/// </summary>
		public FriendListGroupHeaderChangeArgs (FriendMeasure.Category category, bool ascend)
		{
			this.category = category;
			this.ascend = ascend;
		}

	}

	public delegate void FriendListChangeCategoryHandler (FriendListGroupHeader sender, FriendListGroupHeaderChangeArgs args);
	#endregion
}
