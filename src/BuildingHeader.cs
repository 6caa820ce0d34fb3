/// <summary>
/// The top of a building's screen: the building's name and its level.
/// </summary>
public class BuildingHeader : NorletraObject
{
	public TextLocalization titleText;
	public TextLocalization levelText;

	public void SetBuilding(Building building)
	{
		titleText.SetText(true, building.typeString);
		levelText.SetText(true, "building_level", building.level);
	}
}
