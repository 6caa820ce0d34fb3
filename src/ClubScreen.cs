/*
 * Runs the friends screen, which has three tabs: all friends, invited friends and discovery. Set
 * chooses a tab from the payload's "selectedTab", otherwise keeps the previous tab, otherwise uses
 * all friends. It then turns on the list view whose array index equals the tab's enum value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Thrift;

public class ClubScreen : MapElementScreen 
{
	[SerializeField] private FriendListView[] listsView;
	[SerializeField] private ListUI tabButtonsList;
	private FriendListData selectedListData;
	private bool tabsCreated;
	public FriendListView.Type selectedTab = FriendListView.Type.none;

	void Awake()
	{
		CreateTabs();
		tabButtonsList.Change += TabButtonsList_ChangedHandler;
	}

	public override void Set(ScreenArgs args = null)
	{
		base.Set(args);
		FriendListView.Type newTab = FriendListView.Type.none;
		try
		{
			if (args.payload.ContainsKey("selectedTab"))
			{
				// Going through ToString and int.Parse accepts a boxed number or a numeric string.
				// Null args, a null payload or unparsable text are swallowed and leave none.
				newTab = (FriendListView.Type)int.Parse(args.payload["selectedTab"].ToString());
			}
		}
		catch
		{
		}

		if (newTab == FriendListView.Type.none)
		{
			if (selectedTab == FriendListView.Type.none)
			{
				newTab = FriendListView.Type.allFriends;
			}
			else
			{
				newTab = selectedTab;
			}
		}
        SetSelctedTab(newTab);
    }
    protected override void OnPushTransitionCompleted()
    {
        base.OnPushTransitionCompleted();
    }

	private void CreateTabs()
	{
		if (tabsCreated)
		{
			return;
		}
		FriendListView.Type[] tabs = new FriendListView.Type[]{FriendListView.Type.allFriends, FriendListView.Type.invitedFriends, FriendListView.Type.discovery};
		tabButtonsList.data = new ArrayList(tabs);
		tabsCreated = true;
	}

	void SetSelctedTab(FriendListView.Type _selectedTab)
	{
		// A none tab is ignored, so the current view stays as it is.
		if (_selectedTab == FriendListView.Type.none)
		{
			return;
		}

		selectedTab = _selectedTab;
		for (int i = 0; i < listsView.Length; i++)
		{
			// Uses the enum value as the array index, so listsView must be ordered like the enum.
			listsView[i].gameObject.SetActive(i == (int)selectedTab);
		}
		listsView[(int)selectedTab].SetData();
		tabButtonsList.selectedIndex = (int)selectedTab;
	}

	void TabButtonsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		SetSelctedTab((FriendListView.Type)args.selectedItem);
    }

    public override void Closed()
    {
    }
}
