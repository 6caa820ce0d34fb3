/*
 * Fills a friend-list cell from a PlayerRecord: the name and level labels are set only when
 * assigned, and the ID text is shown only in moderator mode. Passing null reuses the record kept
 * from an earlier call.
 */
using UnityEngine;
using UnityEngine.UI;
using Thrift;

public class FriendListItemRenderer : BaseItemRenderer {

	// VARIABLES
	// ----------------------------------------------------------
	public TextLocalization playerName;
	public TextLocalization playerLevel;
	public Text playerId;
	
	protected PlayerRecord _data;



	// CONSTRUCTOR
	// ----------------------------------------------------------
	public override void SetData (object data) {

		// Keeping the old record on null lets a reused cell redraw its last player.
		if (data != null)
			_data = (PlayerRecord)data;

		if(playerName != null)
			playerName.SetText(false, _data.Name);

		if(playerLevel != null)
			playerLevel.SetText(false, _data.Level.ToString());

		if(playerId != null) {

			if(_appController.moderatorMode) {
				playerId.gameObject.SetActive(true);
				playerId.text = string.Format("ID: {0}", _data.Id);
			}
			else
				playerId.gameObject.SetActive(false);
		}
	}



	public PlayerRecord GetData() {
		return _data;
	}

	public bool IsCurrentPlayer(string name) {
		return name == _player.playerName;
	}
}
