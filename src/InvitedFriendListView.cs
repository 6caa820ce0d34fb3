using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Thrift;
using Security;

/// <summary>
/// Shows the player's invitation code, a share action, and the list of players they invited.
/// </summary>
public class InvitedFriendListView : FriendListView {
	
	// VARIABLES
	// ----------------------------------------------------------
	public Button inviteButton;
	public TextLocalization invitaionCodeMessage;
	public TextLocalization EnterInvitationCodeMessage;



	// CONSTRUCTOR
	// ----------------------------------------------------------



	// EVENT HANDLERS
	// ----------------------------------------------------------
	void Start() {
		inviteButton.onClick.AddListener(Invite);
		invitaionCodeMessage.SetText(true, "your_invitation_code", _player.loadedData.InvitationCode);
	}
	
	// Sends invitation.
	void Invite() {
		string invitationMailSubject = _localization.GetString("invitation_email_subject");
		string invitationMailText;

		// Body is header, share link and a localized body that includes the invitation code,
		// separated by newlines.
		invitationMailText = _localization.GetString("invitation_email_header") + "\n" + _appController.appConfig.share_url + "\n" + _localization.GetString("invitation_email_body", _player.loadedData.InvitationCode);

		string mime = "text/plain";
		NativeFunctions.instance.Share(invitationMailText, invitationMailSubject, null, mime, string.Empty);
	}

	public override void SetData() {

		///<summary>
		///If the player has used an invitation code or passed the allowed level, then he will see the friendship text.
		///Otherwise he will see the invitation message.
		///</summary>
		if(_player.usedInvitationCode == true || _player.level >= _scriptEngine.GetVariable("@maxLevelForUsingInvitationCode", new ExecutionContext("player")).AsInt)
			EnterInvitationCodeMessage.SetText(true, "friendship_message");
		else
			EnterInvitationCodeMessage.SetText(true, "invitation_message");

		// Invitees may not be loaded yet; the view waits for the club's next data update.
		if(club.invitees != null)
			SetInviteeListData();
		else {
			SetWaitingMode(true);
			club.DataUpdate += Club_DataUpdateHandler;
		}
	}

	// Hnadles updating the data.
	void Club_DataUpdateHandler (Club sender) {
		// Unsubscribe from the event.
		club.DataUpdate -= Club_DataUpdateHandler;

		SetInviteeListData();
		SetWaitingMode(false);
	}

	public void SetInviteeListData() {
	
		if(club.invitees == null)
			return;

		// Show the message and make go it's graphic hierarchically downside.
		guideMessage.gameObject.SetActive(club.invitees.Count <= 1);

		if(club.invitees.Count > 0) {
			
			// Prepare data for the list UI.
			listArray = new ArrayList();
			
			// Iterate over the players in the list and create list item data for each one.
			for (int i = 0; i < club.invitees.Count; i++) {	
				InvitedPlayerRecord invitedPlayer = club.invitees[i];
				
				// Skip the super user.
				if(!IsSuperUser(invitedPlayer.Name))
					listArray.Add(new InviteeRewardData(club.invitees[i]));
			}
			
			// Add data to the source data of the recycler, and fill cells with the data.
			friendsRecycler.AddDataToSource(listArray);
			friendsRecycler.RefillCells();
		}

		///<summary>
		///Show a message based on the number invitees the player has.
		///</summary>
		if(club.invitees.Count == 0)
			guideMessage.SetText(true, "invitation_empty_message");
		else if(club.invitees.Count == 1) {
			guideMessage.SetText(true, "friend_invitation_message");
			// With one invitee the message is moved below the list rows.
			guideMessage.transform.SetAsLastSibling();
		} else {
			// Reparents the message out of the scrolling content before hiding it.
			guideMessage.transform.parent = friendsRecycler.content.parent;
			guideMessage.gameObject.SetActive(false);
		}
	}
}
