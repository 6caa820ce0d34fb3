/// <summary>
/// Two ad orientation choices, with AutoRotate 0 and MatchVideo 1.
/// </summary>
public enum VungleAdOrientation
{
	AutoRotate,
	MatchVideo
}
