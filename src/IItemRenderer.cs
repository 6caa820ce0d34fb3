/// <summary>
/// What a list asks of the renderer of one of its entries: to show the entry's data.
/// </summary>
public interface IItemRenderer
{
	void SetData(object data);
}
