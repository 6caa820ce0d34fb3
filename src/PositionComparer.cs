/*
 * Orders map elements by x position, then by z when x is equal; whenever either element is null it
 * returns 1.
 */
using System.Collections.Generic;

public class PositionComparer : IComparer<MapElement>
{
	public int Compare(MapElement me1, MapElement me2)
	{
		if (me1 != null && me2 != null)
		{
			if (me1._transform.position.x == me2._transform.position.x)
				return Comparer<float>.Default.Compare(me1._transform.position.z, me2._transform.position.z);
			else
				return Comparer<float>.Default.Compare(me1._transform.position.x, me2._transform.position.x);
		}

		return 1;
	}
}
