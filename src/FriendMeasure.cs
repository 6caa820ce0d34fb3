/// <summary>
/// Sort choice for the friend list; every category defaults to descending.
/// </summary>
public class FriendMeasure {

	public enum Category {
		xp, // List sorted by number of won points sorter in descending order by default
		givers, // List sorted by number of given time rewards sorter in descending order by default
		league, // List sorted by number of league points won sorter in descending order by default
		order, // List sorted by number of recent orders sorter in descending order by default
	};

	public bool ascend;
	public bool selected;
	public Category category;

	/// <summary>
	/// The header list creates every measure with ascend and selected false.
	/// </summary>
	public FriendMeasure(Category category, bool ascend = false, bool selected = false) {
		this.ascend = ascend;
		this.selected = selected;
		this.category = category;
	}
}
