/// <summary>
/// Map element decorator whose Start and Update do nothing.
/// </summary>
public class BirdDecorator : MapElementDecorator
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
