using Thrift;

/// <summary>
/// A row of the list of players who liked the city: the liker's name and level, as a friend row
/// shows them. Its tooltip trigger reads the liker's record from here.
/// </summary>
public class LikersListItemRenderer : FriendListItemRenderer
{
    public PlayerRecord GetPlayerRecord()
    {
        return _data;
    }
}
