/*
 * Shows the buildings of one menu category in a list, split into tabs when any building has a
 * sub-menu type of zero or more. Open groups the buildings per tab, builds the tab data and
 * assigns list data. Completion handlers on the lists then pick a tab and scroll to the first
 * building with stock. Picking a building asks the scene manager to create it, forcing edit mode
 * for the decorative and block families. Without tabs, a coroutine clears the category's new-badge
 * preference after half a second and may then set the general badge preference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuSubView : NorletraObject
{
	private enum SubBuildingScreenTypes
	{
		decorations = 4
	}

	public struct TabBuildingsData
	{
		public int tabIndex;

		public List<MenuBuildingData> buildingData;

		public TabBuildingsData(int tabIndex, List<MenuBuildingData> buildingData)
		{
			this.tabIndex = tabIndex;
			this.buildingData = buildingData;
		}
	}

	[SerializeField]
	private ListUI tabsList;

	/// <summary>
	/// -1 means no tab has been chosen yet. The value survives between Open calls, so reopening
	/// returns to the same tab position while it is still in range.
	/// </summary>
	private int tabIndex = -1;

	private List<MenuBuildingData> allSubcategoryBuildingsData;

	private List<TabBuildingsData> buildingsDataByTab;

	[SerializeField]
	private ListUI buildingsList;

	private SubBuildingMenuTabData[] tabsData;

	private bool tabsActive;

	private int menuType;

	private void Start()
	{
		buildingsList.Change += BuildingsList_ChangedHandler;
		tabsList.Change += TabsList_ChangedHandler;
	}

	private void TabsList_InitializeCompeleteHandler(ListUI sender)
	{
		// The handler removes itself, so each Open that subscribes it causes exactly one tab
		// selection.
		tabsList.InitializeCompeleted -= TabsList_InitializeCompeleteHandler;
		// Falls back to the first tab when no tab was chosen before or the stored position is past
		// the new tab count; for example, a stored 3 with two tabs gives 0.
		SelectTab((tabIndex == -1 || tabIndex >= buildingsDataByTab.Count) ? 0 : tabIndex);
	}

	public void Open(int menuType)
	{
		// The handler is one-shot: it removes itself after scrolling the building list once.
		buildingsList.InitializeCompeleted += BuildingsList_InitializeCompeletedHandler;
		allSubcategoryBuildingsData = MenuData.instance[menuType].Cast<MenuBuildingData>().ToList();
		// Tabs are used only if at least one building has a subMenuType above -1.
		tabsActive = allSubcategoryBuildingsData.Any((MenuBuildingData x) => x.rules.subMenuType > -1);
		if (tabsActive)
		{
			tabsList.gameObject.SetActive(true);
			// One tab per distinct subMenuType, sorted ascending. SelectTab takes the tab's
			// position in this list, so the types need not run 0, 1, 2... without gaps.
			buildingsDataByTab = (from x in (from item in allSubcategoryBuildingsData
					group item by item.rules.subMenuType into tabGroup
					select new TabBuildingsData(tabGroup.Key, tabGroup.ToList())).OrderBy((TabBuildingsData x) => x.tabIndex)
				select x).ToList();
			// A tab's count is the sum of numAvailables in its group; for example, buildings with
			// 2 and 3 give 5. Menu type 4, the decorations value in the enum, always gets 0.
			tabsData = (from x in buildingsDataByTab
				select new SubBuildingMenuTabData(menuType, x.tabIndex, (menuType != 4) ? x.buildingData.Sum((MenuBuildingData eachBuilding) => eachBuilding.numAvailables) : 0)).ToArray();
			tabsList.InitializeCompeleted += TabsList_InitializeCompeleteHandler;
			// The completion handler subscribed just above selects the tab once the list reports
			// that it has initialised.
			tabsList.data = new ArrayList(tabsData);
		}
		else
		{
			// Removes any handler left by an earlier Open that used tabs.
			tabsList.InitializeCompeleted -= TabsList_InitializeCompeleteHandler;
			tabsList.data = null;
			tabsList.gameObject.SetActive(false);
			buildingsList.data = new ArrayList(allSubcategoryBuildingsData);
			StartCoroutine(DeleteUserPrefs(menuType));
		}
	}

	public void ScreenPushTransitionCompleted()
	{
		buildingsList.SetVisibilityForScrollableItems(0f);
	}

	private void TabsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		SubBuildingMenuTabData subBuildingMenuTabData = args.selectedItem as SubBuildingMenuTabData;
		// Maps the clicked tab's subMenuType back to its position in buildingsDataByTab, which is
		// what SelectTab indexes by.
		SelectTab(buildingsDataByTab.FindIndex((TabBuildingsData x) => x.tabIndex == subBuildingMenuTabData.tabIndex));
	}

	private void SelectTab(int tabIndex)
	{
		tabsList.selectedIndex = tabIndex;
		// Re-arms the one-shot scroll handler for the new building data.
		buildingsList.InitializeCompeleted += BuildingsList_InitializeCompeletedHandler;
		buildingsList.data = new ArrayList(buildingsDataByTab[tabIndex].buildingData);
		this.tabIndex = tabIndex;
	}

	private void BuildingsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		MenuBuildingData menuBuildingData = args.selectedItem as MenuBuildingData;
		if (menuBuildingData.availabled)
		{
			SceneManager.BuildingFamily buildingFamily = _sceneManager.GetBuildingFamily((int)menuBuildingData.rules.type);
			bool forceEdit = buildingFamily == SceneManager.BuildingFamily.decorative || buildingFamily == SceneManager.BuildingFamily.block;
			_sceneManager.CreateBuilding(menuBuildingData, forceEdit);
		}
	}

	private void BuildingsList_InitializeCompeletedHandler(ListUI sender)
	{
		buildingsList.InitializeCompeleted -= BuildingsList_InitializeCompeletedHandler;
		buildingsList.SetVisibilityForScrollableItems(0f);
		ArrayList data = buildingsList.data;
		// Lists with fewer than four items keep their position and are not scrolled.
		if (data.Count < 4)
		{
			return;
		}
		// Scrolls to the first building with numAvailables above zero; if there is none, it
		// scrolls back to item 0.
		for (int i = 0; i < data.Count; i++)
		{
			MenuBuildingData menuBuildingData = (MenuBuildingData)data[i];
			if (menuBuildingData.numAvailables > 0)
			{
				buildingsList.scrollTo(i, 0.5f, 0f);
				return;
			}
		}
		buildingsList.scrollTo(0, 0.5f, 0f);
	}

	private IEnumerator DeleteUserPrefs(int type)
	{
		yield return new WaitForSeconds(0.5f);
		// Only types 0 to 3 have a badge key; any other type deletes nothing but still runs the
		// check.
		switch (type)
		{
		case 0:
			UserPrefs.DeleteKey(UserPrefs.prefKey.new_badge_0);
			break;
		case 1:
			UserPrefs.DeleteKey(UserPrefs.prefKey.new_badge_1);
			break;
		case 2:
			UserPrefs.DeleteKey(UserPrefs.prefKey.new_badge_2);
			break;
		case 3:
			UserPrefs.DeleteKey(UserPrefs.prefKey.new_badge_3);
			break;
		}
		CheckNewBadgePrefs();
	}

	private void CheckNewBadgePrefs()
	{
		// Sets the general new_badge flag to 1 only when none of the four per-type flags equals 1.
		if (UserPrefs.GetInt(UserPrefs.prefKey.new_badge_0, 0) != 1 && UserPrefs.GetInt(UserPrefs.prefKey.new_badge_1, 0) != 1 && UserPrefs.GetInt(UserPrefs.prefKey.new_badge_2, 0) != 1 && UserPrefs.GetInt(UserPrefs.prefKey.new_badge_3, 0) != 1)
		{
			UserPrefs.SetInt(UserPrefs.prefKey.new_badge, 1);
		}
	}
}
