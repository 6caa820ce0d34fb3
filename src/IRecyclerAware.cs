/// <summary>
/// A view that owns a RecyclerVerticalScroll and hears the clicks on its rows.
/// </summary>
public interface IRecyclerAware<T>
{
	void OnClickEventCalled(T args);
}
