using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Thrift;
using System.Linq;


/// <summary>
/// Lists friends sorted by a chosen measure and removes a friend after a confirmation popup.
/// </summary>
public class AllFriendListView : FriendListView, IRecyclerAware<ListEvent.ListCustomEventArgs> {

	// VARIABLES
	// ----------------------------------------------------------
	
	// Container of the category items UI.
	[SerializeField] FriendListGroupHeader groupHeader;

	// Determines the category current categorey.
	FriendMeasure.Category category;

	public RectTransform friendListRectTransform;

	// CONSTRUCTOR
	// ----------------------------------------------------------
	void Awake() {
		// Headers must exist before subscribing, and owner lets the recycler forward item clicks
		// here.
		groupHeader.CreateHeaders();
		groupHeader.ChangeMeasure += ChangeCategoryHandler;
		friendsRecycler.owner = this;
	}



	// EVENT HANDLERS
	// ----------------------------------------------------------



	// PUBLIC INTERFACE
	// ----------------------------------------------------------
	public override void SetData() {
		// Friends may not be loaded yet; the view waits for the club's next data update instead.
		if(club.friends != null)
			ChangeCategory();
		else {
			SetWaitingMode(true);
			club.DataUpdate += Club_DataUpdateHandler;
		}
	}


	/// <summary>
	/// Changes the category.
	/// </summary>
	/// <param name="cat">Category number to be selected.</param>
	/// <param name="ascend">Whether the categorization's order should be ascend.</param>
	public void ChangeCategory(int cat = -1, bool ascend = true) {

		// Silently ignored until friend data exists; the wait in SetData covers that case.
		if(club.friends == null)
			return;

		// If the given input is Ok, then change the current category with the provided one.
		if(cat > -1 && cat < System.Enum.GetValues(typeof(FriendMeasure.Category)).Length)
			category = (FriendMeasure.Category)cat;
		
		// An empty list leaves the recycler with whatever it last showed.
		if(club.friends.Count > 0) {
			SortableFriendListItemRenderer.GIVERS_OPPORTUNITY = club.GetVariable("giversDisplayOpportunity").AsInt;
			SortableFriendListItemRenderer.HELPERS_OPPORTUNITY = club.GetVariable("helpersDisplayOpportunity").AsInt;
			switch(category) {
				case FriendMeasure.Category.xp:
					// Negated keys sort descending, so the highest score comes first; ascend=true
					// keeps that order and false reverses it.
					club.friends = club.friends.OrderBy(x => -x.Score).ToList();
					break;
				case FriendMeasure.Category.givers:
					club.friends = club.friends.OrderBy(x => -x.LastGiftReceivedAt).ToList();
					break;
				case FriendMeasure.Category.league:
					club.friends = club.friends.OrderBy(x => -x.LeaguePoints).ToList();
					break;
				case FriendMeasure.Category.order:
					club.friends = club.friends.OrderBy(x => -x.OrderCount).ToList();
					break;
			}

			if(!ascend)
				club.friends.Reverse();

			AddItemsToList();
		}
	}

	void AddItemsToList() {
		
		// Prepare data for the list UI.
		listArray = new ArrayList();

		// Create data to assign to friends.
		foreach(Thrift.PlayerRecord playerRecord in club.friends) {
			if (!IsSuperUser(playerRecord.Name) && !IsMainPlayerInGiversCategory(playerRecord.Name)) {
				// Marked as not a friend for the row renderer, though these records come from the
				// friend list.
				playerRecord.RelationType = (int) Thrift.RelationType.NotFriend;
				listArray.Add(playerRecord);
			}

		}
		// Add data to the source data of the recycler, and fill cells with the data.
		friendsRecycler.AddDataToSource(listArray);
		friendsRecycler.RefillCells();
	}

	private bool IsMainPlayerInGiversCategory(string friendName)
	{
		// The player appears in their own givers ranking, so they are left out of that category
		// only.
		return category == FriendMeasure.Category.givers && friendName == _player.playerName;
	}


	public void OnClickEventCalled(ListEvent.ListCustomEventArgs args)
	{
		RemoveFriend(args.data as Thrift.PlayerRecord);
	}



	// Handles changing category.
	void ChangeCategoryHandler (FriendListGroupHeader sender,  ListEvent.FriendListGroupHeaderChangeArgs args) {
		ChangeCategory((int)args.category, args.ascend);
	}


	// Hnadles updating the data.
	void Club_DataUpdateHandler (Club sender) {
		// Unsubscribe from the event.
		club.DataUpdate -= Club_DataUpdateHandler;

		ChangeCategory();
		SetWaitingMode(false);
	}

	void RemoveFriend(Thrift.PlayerRecord player) {
		// Initialize a confrimtion popup for removing a friend from the list.
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		
		// Set texts that should be localized in the popups.
		parameters["title"] = "remove_friend_confirm_popup_header";
		parameters["message"] = "remove_friend_confirm_popup_message";
		parameters["message_args"] = new string[]{player.Name};
		
		// Prepare the payload of the popup.
		Dictionary<string, object> payload = new Dictionary<string, object>();
		payload.Add("player", player);
		parameters.Add("payload", payload);
		
		// Show the popup.
		SimpleConfirmPopup popup = (SimpleConfirmPopup)PopupManager.instance.Add(PopupManager.PopupType.simpleConfirm, parameters);
		
		// Pass the handler.
		popup.OnAccept += ConfirmtPopup_AcceptHandler;
	}
	
	// Called when the confirm modal popup is accepted by the player.
	void ConfirmtPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args) {
		PlayerRecord friend = args.payload["player"] as PlayerRecord;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("friendPlayerId", friend.Id.ToString());
		SendRequestWrapper.Send(AppController.instance.baseURL + "relation/removeFriend",  Toolbox.ConvertDicToKeyValueString(parameters), RemoveFriendCallBack, Request.RequestType.POST, Request.ContentType.PARAMETERS);
		// The friend is removed locally right away, without waiting for the server reply.
		club.friends.Remove(friend);
		AddItemsToList();
	}

	void RemoveFriendCallBack(NetworkResult result) {
		if (result.response != System.Net.HttpStatusCode.OK)
			return;
	}
}
