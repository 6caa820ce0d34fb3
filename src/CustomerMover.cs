/*
 * Moves a customer from a spawn tile, read from map script variables, to a standing tile near a
 * building, and back out again. It waits for OrderProvider's customer-order event, then builds a
 * path and arrives immediately. OnArrived only reports arrival, so it does not wander like the
 * base mover. Leave reverses the path and reports left when the tween finishes.
 */
using System.Threading.Tasks;
using UnityEngine;

public class CustomerMover : CharacterMover
{
	/// <summary>
	/// Read from script variables again on every access.
	/// </summary>
	public IntVector2 _startTile => new IntVector2(_scriptEngine.GetVariable("@characterDeathPointX", new ExecutionContext("map")).AsInt, _scriptEngine.GetVariable("@characterDeathPointY", new ExecutionContext("map")).AsInt);

	/// <summary>
	/// Both components read the same variable, giving a square minimum distance.
	/// </summary>
	public IntVector2 characterMinDistance => new IntVector2(_scriptEngine.GetVariable("@characterMinDistance", new ExecutionContext("map")).AsInt, _scriptEngine.GetVariable("@characterMinDistance", new ExecutionContext("map")).AsInt);

	protected override Task OnLoaderKilled()
	{
		OrderProvider.OnCustomerOrderInit += OrderProvider_OnCustomerOrderInitHandler;
        return Task.CompletedTask;
	}

	private void OrderProvider_OnCustomerOrderInitHandler()
	{
		// Unsubscribes first, so the handler runs only once per mover.
		OrderProvider.OnCustomerOrderInit -= OrderProvider_OnCustomerOrderInitHandler;
		SetEndTile();
	}

	private void SetEndTile()
	{
		character = GetComponent<CustomerCharacter>();
		startTile = _tileManager2.GetTile(_startTile.x, _startTile.z);
		endTile = GetAndPlaceOnEndlTile();
		character = GetComponent<CustomerCharacter>();
		InitPath();
		ArriveImidiatly();
	}

	protected override void OnArrived()
	{
		SetState(ArrivalState.arrived);
	}

	private void Left()
	{
		SetState(ArrivalState.left);
	}

	public void Displace()
	{
		if (endTile.mapElement != null)
		{
			endTile.mapElement.placedOnElement = null;
		}
	}

	public void Leave()
	{
		vectorPath.Reverse();
		SetState(ArrivalState.leaving);
		// A path of 0 or 2 points destroys the customer at once, without reporting the left state.
		if (vectorPath.Count <= 2)
		{
			Object.Destroy(base.gameObject);
			Object.Destroy(character);
		}
		else
		{
			iTween.MoveTo(base.gameObject, iTween.Hash("path", vectorPath.ToArray(), "time", (float)vectorPath.Count * (float)character.assetRules.numLevels / 10f, "easeType", iTween.EaseType.linear, "onComplete", "Left"));
		}
	}

	private TileData GetAndPlaceOnEndlTile()
	{
		// Tries targets in order: near the factory of the order's first required product within
		// 7x7, then house, smallHouse, smallHut, smallPalace, palace, townHall and any type, each
		// with the script minimum distance. The first non-null tile wins.
		TileData tileData = _tileManager2.PlaceNearRoadTileOf(character, (character as CustomerCharacter).order.requirements[0].product.factory, new IntVector2(7, 7));
		if (tileData != null)
		{
			return tileData;
		}
		tileData = _tileManager2.PlaceNearRoadTileOf(character, MapElement.Type.house, characterMinDistance);
		if (tileData != null)
		{
			return tileData;
		}
		tileData = _tileManager2.PlaceNearRoadTileOf(character, MapElement.Type.smallHouse, characterMinDistance);
		if (tileData != null)
		{
			return tileData;
		}
		tileData = _tileManager2.PlaceNearRoadTileOf(character, MapElement.Type.smallHut, characterMinDistance);
		if (tileData != null)
		{
			return tileData;
		}
		tileData = _tileManager2.PlaceNearRoadTileOf(character, MapElement.Type.smallPalace, characterMinDistance);
		if (tileData != null)
		{
			return tileData;
		}
		tileData = _tileManager2.PlaceNearRoadTileOf(character, MapElement.Type.palace, characterMinDistance);
		if (tileData != null)
		{
			return tileData;
		}
		tileData = _tileManager2.PlaceNearRoadTileOf(character, MapElement.Type.townHall, characterMinDistance);
		if (tileData != null)
		{
			return tileData;
		}
		tileData = _tileManager2.PlaceNearRoadTileOf(character, MapElement.Type.none, characterMinDistance);
		if (tileData != null)
		{
			return tileData;
		}
		// When no tile is found anywhere, it logs, destroys the customer and returns null to
		// SetEndTile.
		Debug.LogError("PlaceOnRoad method in _tileManager2 not found any tile.");
		Object.Destroy(base.gameObject);
		return null;
	}
}
