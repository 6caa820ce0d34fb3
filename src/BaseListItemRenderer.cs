/// <summary>
/// Base of the renderers of rows in lists of players, such as the likers list; the row tooltips
/// find the player record through the renderer on their object.
/// </summary>
public class BaseListItemRenderer : BaseItemRenderer
{
}
