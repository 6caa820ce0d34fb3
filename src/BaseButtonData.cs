/// <summary>
/// The data of a plain list button: the locale key of its label.
/// </summary>
public class BaseButtonData
{
	public string text;
}
