using UnityEngine;
using System.Collections;

/// <summary>
/// Builds one sort header per FriendMeasure.Category and forwards header taps as category changes.
/// </summary>
public class FriendListGroupHeader : NorletraObject {
	
	// VARIABLES
	// ----------------------------------------------------------
	public ListUI listUI;
	public FriendMeasure.Category category;

	// This handler is called whenever this filter selected.
	public ListEvent.FriendListChangeCategoryHandler ChangeMeasure;

	int selectedHeaderIndex;
	FriendMeasure _data;
	ArrayList headerList;



	// CONSTRUCTOR
	// ----------------------------------------------------------

	public void CreateHeaders() {
		// Prepare data for the list UI.
		headerList = new ArrayList();
		
		// Create data to assign to sort buttons.
		for (int i = 0; i < System.Enum.GetNames(typeof(FriendMeasure.Category)).Length; i++) {
			// Casting the index relies on the enum values running 0, 1, 2 ... without gaps.
			_data = new FriendMeasure((FriendMeasure.Category)i, false, false);
			headerList.Add(_data);
		}

		listUI.data = headerList;

		// Handle clicking on any header of the list.
		listUI.Change += ListUI_ChangeHandler;
	}

	// Handles the tap on the header of the list.
	void ListUI_ChangeHandler(ListUI sender, ListEvent.ListChangeEventArgs args) {
		FriendMeasure measure = (FriendMeasure) args.selectedItem;
		category = measure.category;
		// ChangeMeasure is a plain delegate field, so it is null until a view subscribes.
		if(ChangeMeasure != null)
			ChangeMeasure(this, new ListEvent.FriendListGroupHeaderChangeArgs(category, measure.ascend));
	}
}
