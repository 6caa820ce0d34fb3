/// <summary>
/// Pairs a league index with its awards held as a Variant.
/// </summary>
public class LeaguesData
{
	public int index;

	public Variant awards;

	public LeaguesData(int index, Variant awards)
	{
		this.index = index;
		this.awards = awards;
	}
}
