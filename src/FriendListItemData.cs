/*
 * Pairs a player record with the friend list it appears in: all friends or invited friends.
 */
using Thrift;

public class FriendListItemData
{
	public PlayerRecord baseData;

	public FriendListItemData.FriendListTypes type;

	public enum FriendListTypes
	{
		allFriends,
		invitedFriends
	}

	public FriendListItemData(PlayerRecord baseData, FriendListItemData.FriendListTypes type)
	{
		this.baseData = baseData;
		this.type = type;
	}
}
