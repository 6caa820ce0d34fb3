/*
 * Passes a screen the map element that owns it and an optional payload, which defaults to null.
 */
using System.Collections.Generic;

public class ScreenArgs
{
	public MapElement owner;
	public Dictionary<string, object> payload;

	public ScreenArgs(MapElement owner,Dictionary<string, object> payload=null )
	{
		this.owner = owner;
		this.payload = payload;
	}
}
