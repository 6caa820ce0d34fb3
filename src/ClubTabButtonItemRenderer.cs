/// <summary>
/// Sets a friend-list tab's caption and icon: after the base setup, the data is unboxed as
/// FriendListView.Type and each of the three listed values picks a localization key and a gui-atlas
/// sprite.
/// </summary>
public class ClubTabButtonItemRenderer : BaseTabButtonItemRenderer {
    public override void SetData(object data) {
		base.SetData(data);
		
		// Any other enum value leaves title and icon as they were; data that is not this enum type
		// fails the cast.
		switch ((FriendListView.Type) data) {
			case FriendListView.Type.allFriends:
				title.SetText(true, "all_friends");
				icon.sprite = ResourceManager.GetSprite("population", ResourceManager.AtlasName.gui);
				break;
			case FriendListView.Type.invitedFriends:
				title.SetText(true, "invited_friends");
				icon.sprite = ResourceManager.GetSprite("gem", ResourceManager.AtlasName.gui);
				break;
			case FriendListView.Type.discovery:
				title.SetText(true, "discovery");
				icon.sprite = ResourceManager.GetSprite("population", ResourceManager.AtlasName.gui);
				break;
		}
	}
}
