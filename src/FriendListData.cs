/// <summary>
/// The data of the friend list tab the club screen shows. The screen keeps a slot for it and reads
/// nothing from it: each tab's view (FriendListView) holds its own list.
/// </summary>
public class FriendListData
{
}
