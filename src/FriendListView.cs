using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Base for the friend tabs: holds the recycler data, waiting indicator, and lazily found club.
/// </summary>
public class FriendListView : NorletraObject {

	// VARIABLES
	// ----------------------------------------------------------
	public enum Type {
		none = -1,
		allFriends,
		invitedFriends,
		discovery
	}

	public Type type;

	// Container of list of rankings list UI items.
	protected ArrayList listArray;

	// Container of all friends list UI.
	public RecyclerVerticalScroll friendsRecycler;

	// The wating UI element.
	[SerializeField] protected GameObject waitingElement;
	[SerializeField] protected TextLocalization guideMessage;

	// Whether this view is in watiting mode.
	bool _waiting;
	// Container of club data.
	Club _club;



	// CONSTRUCTOR
	// ----------------------------------------------------------



	// EVENT HANDLERS
	// ----------------------------------------------------------



	// PUBLIC INTERFACE
	// ----------------------------------------------------------

	/// <summary>
	/// Sets this list in the provided waiting mode.
	/// </summary>
	/// <param name="value">Enable/Disable waiting mode.</param>
	public virtual void SetWaitingMode(bool value) {
	
		// Do not accept the same values without any change.
		if(_waiting == value)
			return;
		_waiting = value;

		// Show/Hide the waiting element (bobble).
		waitingElement.SetActive(_waiting);
	}

	public virtual void SetData() {
		
	}

	protected bool IsSuperUser(string playerName) {
		return playerName == "Super-User";
	}

	protected Club club {
		get {
			// Looked up on first use and cached; stays null if the map has no club element.
			if(_club == null)
				_club = _sceneManager.mapElements.Get<Club>(MapElement.Type.club);
			return _club;
		}
	}

	internal virtual void ListUI_InitializeCompeletedHandler (ListUI sender)
	{
	}
}
