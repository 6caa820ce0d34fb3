/*
 * Shows building info. It lists every building rule marked hasInfo, selects the current map
 * element's building after the push transition, and displays that building's name, unlock level,
 * category, description, level count and animated skeleton icon. Clicking another list item shows
 * that building's data instead. The list and its change handler are created only once per
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;
using System;

public class BuildingInfoScreen : MapElementScreen
{
	/// <summary>
	/// Multiplies each building's scaleUI. For example, a scaleUI of 0.8 tweens the icon to scale
	/// 2.0.
	/// </summary>
	public const float maxSizeIcon = 2.5f;

	public TextLocalization nameTextLocalization;
	public TextLocalization buildingTypeTextLocalization;
	public TextLocalization numLevelsTextLocalization;
	public TextLocalization unlockLevelTextLocalization;
	public TextLocalization infoTextLocalization;
	public SkeletonGraphic icon;
	public ListUI listUI;

	private ArrayList buildingDataList;
	private bool listUICreated;
	private Vector2 punchScaleSize;

	public override void Set(ScreenArgs args)
	{
		base.Set(args);
		CreateList(mapElement.type);
	}

	private void CreateList(MapElement.Type buildingType)
	{
		// The guard stops the list from being rebuilt and the Change handler from being attached
		// again on later Set calls.
		if (listUICreated)
		{
			return;
		}
		buildingDataList = new ArrayList();
		foreach (BuildingsRules building in _appController.assetsData.buildings)
		{
			if (building.hasInfo)
			{
				buildingDataList.Add(building);
			}
		}

		listUI.data = buildingDataList;
		listUI.Change += ListUI_ChangeHandler;
		listUICreated = true;
	}
	protected override void OnPushTransitionCompleted()
	{
		base.OnPushTransitionCompleted();
		listUI.SetVisibilityForScrollableItems(0);
		SelectTheItemInList(mapElement.type);
	}
	
	private void SelectTheItemInList(MapElement.Type buildingType)
	{
		BuildingsRules building = _appController.assetsData.GetBuilding(buildingType);
		// If the building has no hasInfo entry, IndexOf returns -1, and that value is passed on
		// unchanged.
		int index = buildingDataList.IndexOf(building);
		listUI.scrollTo(index, 0.5f, 0);
		listUI.ItemClicked(index, true);
		DisplayBuildingInfoData(building);
	}

	private void ListUI_ChangeHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		BuildingsRules building = args.selectedItem as BuildingsRules;
		DisplayBuildingInfoData(building);
	}

	private void DisplayBuildingInfoData(BuildingsRules selectedItem)
	{
		nameTextLocalization.SetText(true, selectedItem.name);
		// The unlock level comes from the script engine and is passed as an argument to the
		// "unlock_level" text.
		unlockLevelTextLocalization.SetText(true,"unlock_level",_scriptEngine.GetBuildingUnlockLevel(selectedItem.name));
		// This text is built here from two localized strings, so it is passed with false. Keyed
		// texts use true.
		buildingTypeTextLocalization.SetText(false, _localization.GetString("category") + " : " + _localization.GetString("cate_"+selectedItem.menuType));
		infoTextLocalization.SetText(true, selectedItem.name+"_info");
		numLevelsTextLocalization.SetText(false, "Level  " + selectedItem.numLevels.ToString());
		SkeletonDataAsset skeleton = ResourceManager.GetSkeleton(selectedItem.name, ResourceManager.SkeletonType.world);
		// If no world skeleton exists, the icon keeps showing the previous building.
		if (skeleton != null)
		{
			icon.skeletonDataAsset = skeleton;
			icon.SetMaterialDirty();
			icon.Initialize(true);
			// Tweens the icon over 0.5 s to scaleUI times maxSizeIcon on both axes.
			iTween.ScaleTo(icon.gameObject, iTween.Hash ("time", 0.5f, "x", selectedItem.scaleUI * maxSizeIcon, "y", selectedItem.scaleUI * maxSizeIcon, "easeType", iTween.EaseType.easeOutSine));
		}
	}

}
