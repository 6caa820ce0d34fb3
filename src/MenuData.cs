using System;
using System.Linq;

/// <summary>
/// The build menu's contents: the buildings of the assets data, grouped by the menu category
/// their menuType names (a menuType outside the categories keeps a building out of the menu).
/// What each one costs and how many the player may still build is read from the rules script
/// through MenuBuildingData.
/// </summary>
public class MenuData
{
	/// <summary>
	/// The values are the menuType numbers of the assets data and the indexes of the new-badge
	/// keys (new_badge_0 for residential, and so on).
	/// </summary>
	public enum Category
	{
		residential = 0,
		agricultural = 1,
		food = 2,
		industrial = 3,
		decoration = 4
	}

	private static MenuData _instance;

	private readonly AssetsData _assetsData;
	private readonly MenuTypeData[] _categories;

	/// <summary>
	/// Built from the loaded assets data on first use, and again once the app has loaded new data
	/// (after a reload).
	/// </summary>
	public static MenuData instance
	{
		get
		{
			AssetsData assetsData = AppController.instance.assetsData;
			if (_instance == null || _instance._assetsData != assetsData)
			{
				_instance = new MenuData(assetsData);
			}
			return _instance;
		}
	}

	private MenuData(AssetsData assetsData)
	{
		_assetsData = assetsData;
		_categories = new MenuTypeData[Enum.GetValues(typeof(Category)).Length];
		for (int i = 0; i < _categories.Length; i++)
		{
			_categories[i] = new MenuTypeData(i);
		}
		foreach (BuildingsRules rules in assetsData.buildings)
		{
			if (rules.menuType >= 0 && rules.menuType < _categories.Length)
			{
				_categories[rules.menuType].Add(new MenuBuildingData(rules));
			}
		}
	}

	/// <summary>
	/// The category's buildings in UnlockedSort's order (by unlock level), with numAvailables
	/// counted for the player's level and buildings as they are now.
	/// </summary>
	public MenuTypeData this[int category]
	{
		get
		{
			MenuTypeData data = _categories[category];
			data.Sort(new UnlockedSort());
			data.numAvailables = data.Cast<MenuBuildingData>().Sum(building => building.numAvailables);
			return data;
		}
	}
}
