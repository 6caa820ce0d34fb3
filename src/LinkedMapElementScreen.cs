using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Detail screen that can step to the next or previous available map element, wrapping round
/// through the scene's ordered list.
/// </summary>
public class LinkedMapElementScreen : MapElementScreen
{
	[SerializeField]
	protected Button nextButton;
	[SerializeField]
	protected Button previousButton;

	private MapElement startingMapElement;
	
	// Use this for initialization
	public virtual void Awake()
	{
		if (nextButton != null)
			nextButton.onClick.AddListener(GotoNextOwner);

		if (previousButton != null)
			previousButton.onClick.AddListener(GotoPrevOwner);
	}

	public override void Open(ScreenArgs args = null)
	{
		base.Open(args);

		// Stepping only makes sense with at least two elements of this type, so both buttons hide
		// otherwise.
		if (nextButton != null)
			nextButton.gameObject.SetActive(_player.buildingCount.Count(mapElement.type) > 1);

		if (previousButton != null)
			previousButton.gameObject.SetActive(_player.buildingCount.Count(mapElement.type) > 1);
	}
	
	public virtual void GotoNextOwner()
	{
		GotoNextOwnerWithConfirmation();
	}

	public virtual bool GotoNextOwnerWithConfirmation()
	{
		MapElement nextOne = GetNeghbour(mapElement, true);
		// Null means a full lap found nothing available; the same element means it is the only
		// one, so the screen stays as it is.
		if (nextOne == null || nextOne == mapElement)
			return false;

		// Listeners come off before the next element is selected, so the old building's move
		// events no longer reach this screen.
		Closed();
		nextOne.Select(false);
		return true;
	}

	public virtual void GotoPrevOwner()
	{
		GotoPrevOwnerWithConfirmation();
	}

	public virtual bool GotoPrevOwnerWithConfirmation()
	{
		MapElement nextOne = GetNeghbour(mapElement, false);
		if (nextOne == null || nextOne == mapElement)
			return false;

		Closed();
		nextOne.Select(false);
		return true;
	}

	private MapElement GetNeghbour(MapElement me, bool isNext)
	{
		// Remembered so the recursive walk can tell when it has come back round to where it began.
		startingMapElement = me;
		return GetNeghbourByRecursive(me, isNext);
	}

	protected virtual MapElement GetNeghbourByRecursive(MapElement me, bool isNext)
	{
		MapElement neighbor = _sceneManager.mapElements.GetNeighbour(me, isNext);

		// Whole elements are checked and no available element is exist
		if (neighbor == startingMapElement)
			return null;

		// Available Building
		if (neighbor is Building && ((Building)neighbor).state == Building.State.trusted)
			return neighbor;

		// Available Customer
		if (neighbor is CustomerCharacter && ((CustomerCharacter)neighbor).charState == Character.CharState.standing && ((CustomerCharacter)neighbor).order.orderDeliveryState == Order.OrderDeliveryState.ordered)
			return neighbor;

		// Skips unavailable neighbours one at a time; recursion depth grows with the number of
		// skipped elements. A start no longer in the collection is never met again, so the first
		// neighbour marks the end of the round instead.
		if (!_sceneManager.mapElements.Contains(startingMapElement))
			startingMapElement = neighbor;
		return GetNeghbourByRecursive(neighbor, isNext);
	}
}
