/// <summary>
/// Gender values where None is -1, so Male is 0, Female 1.
/// </summary>
public enum VungleGender
{
	None = -1,
	Male,
	Female
}
