using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Thrift;
using Thrift.Transport;
using Thrift.Protocol;


/// <summary>
/// Player search view; opening it requests recent players through the same search call.
/// </summary>
public class DiscoverFriendListView : FriendListView {

	// VARIABLES
	// ----------------------------------------------------------
	public InputField input;
	public Button searchButton;
	public RectTransform friendListRectTransform;
	
	// Lable of message which shows result of search.
	[SerializeField] UnityEngine.UI.PersianText guideMessageText;

	// Determines the type of search request done recently.
	bool recentPlayersReqSent;

	// CONSTRUCTOR
	// ----------------------------------------------------------



	// EVENT HANDLERS
	// ----------------------------------------------------------



	// PUBLIC INTERFACE
	// ----------------------------------------------------------
	void Start() {

		// Subscribe to the tap event of the search button.
		searchButton.onClick.AddListener(Search);

		// Subscribe to the end edit event of the input field.
		input.onEndEdit.AddListener(s => {Search();});
	}

	/// Sends a search request for the input text.
	protected void Search() {
		
		// Clear the content of the list.
		if(friendsRecycler != null)
			friendsRecycler.ClearData();

		// Clear previous message and set typed message.
		guideMessage.SetText(false);

		// Show an error message if there's nothing in the search input.
		if(string.IsNullOrEmpty(input.text)) {	
			// No request is sent for an empty query, so waiting mode and the button stay as they
			// were.
			guideMessage.SetText(true, "empty_inputfield_error");

			guideMessageText.color = GUIUtils.GetColor(GUIUtils.Colors.unavailbledRed);			
			return;
		}

		// Send search request.
		SearchRequest(input.text);
	}


	public override void SetData() {
		input.text = string.Empty;
		if(friendsRecycler != null)
			friendsRecycler.ClearData();
		// "recentplayers" is a reserved query the server answers with recent players rather than a
		// name match.
		SearchRequest("recentplayers");
	}

	void SearchRequest(string input) {
		// Remembered so the callback can pick the result message.
		recentPlayersReqSent = input == "recentplayers";
		SetWaitingMode(true);
		searchButton.interactable = false;

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("query", input);

		SendRequestWrapper.Send(_appController.appConfig.GetBaseURL() + "relation/search", Toolbox.ConvertDicToKeyValueStringWithEscape(parameters), SearchRequestCallBack, Request.RequestType.POST);
	}
	
	void SearchRequestCallBack(NetworkResult result) {

		// On failure the spinner stays and the search button stays disabled until another request
		// succeeds.
		if(result.response != System.Net.HttpStatusCode.OK)
			return;

		// Create a new instance Of the PlayerRecordList
		PlayerRecordList playerRecordList = new PlayerRecordList();

		// Create a stream from the input stream, to convert it to the class object.
		TMemoryBuffer stream = new TMemoryBuffer(result.data);

		// Convert the string into the instance.
		playerRecordList.Read(new Thrift.Protocol.TCompactProtocol(stream));

		if(playerRecordList == null)
			return;

		// Show the message and make go it's graphic hierarchically downside.
		guideMessage.gameObject.SetActive(true);

		if(playerRecordList.Players.Count == 0) {
			guideMessage.SetText(true, "no_one_found_message");
			guideMessageText.color = guideMessageText.color = GUIUtils.GetColor(GUIUtils.Colors.availabledWhite);
		} 
		// The request succeeded.
		else if(playerRecordList.Players.Count > 0) {
			
			// Prepare data for the list UI.
			listArray = new ArrayList();
			
			// Iterate over the players in the list and create list item data for each one.
			for (int i = 0; i < playerRecordList.Players.Count; i++) {	
				PlayerRecord player = playerRecordList.Players[i];
				player.RelationType = (int) Thrift.RelationType.NotMentionedInAnyList;

				// Skip the current player.
				if(player.Name != _player.playerName) {
					listArray.Add(player);
				}
			}

			// Add data to the source data of the recycler, and fill cells with the data.
			friendsRecycler.AddDataToSource(listArray);
			friendsRecycler.RefillCells();
			
			if(!recentPlayersReqSent)
				guideMessage.SetText(true, "search_result_message", playerRecordList.Players.Count);
			else
				guideMessage.SetText(true, "recent_players_search_result_message");

			// Set the messge color to white to show that the request was completed successfully.
			guideMessageText.color = guideMessageText.color = GUIUtils.GetColor(GUIUtils.Colors.availabledWhite);
			
		}
		
		// An empty result also reaches here, so the spinner and button are restored in both
		// branches.
		SetWaitingMode(false);
		searchButton.interactable = true;
	}
}
