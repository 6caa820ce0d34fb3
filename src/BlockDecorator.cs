/*
 * Draws a floor block as a single 1x1 skin chosen from its type and sets its render order from map
 * position. Its Refresh does not call the base body refresh.
 */
using UnityEngine;

public class BlockDecorator : BodyDecorator
{
	private readonly string BLOCK_ASSETS_DATA_STRING = "Block";

	public override void Refresh()
	{
		string text = GetProperFloorSkinType(building.type);
		SortOrder(owner.isStationary);
		ChangeSkin(text + "-1x1");
		Resize();
		// Variations whose last digit is 1 are flipped, such as 21 but not 12.
		Flip(owner.variation % 10 == 1);
	}

	private string GetProperFloorSkinType(MapElement.Type type)
	{
		if (type == MapElement.Type.fixedBlock)
		{
			return "stony";
		}
		// Other types drop "Block" from their type string; a type string "grassBlock" gives the
		// skin "grass-1x1".
		return building.typeString.Replace(BLOCK_ASSETS_DATA_STRING, string.Empty);
	}

	protected override void ChangeState(Building.State newState)
	{
		if (newState != Building.State.preview)
		{
			iTween.Stop(base.gameObject);
			skeletonAnimation.skeleton.A = 1f;
		}
	}

	protected override void SortOrder(bool displaced = false)
	{
		if (!(skeletonAnimation == null))
		{
			Renderer component = skeletonAnimation.GetComponent<Renderer>();
			// Truncated (x - z) * 4; for example, x 3 and z 1 give order 8.
			int sortingOrder = (int)((_transform.position.x - _transform.position.z) * 4f);
			component.sortingOrder = sortingOrder;
		}
	}
}
