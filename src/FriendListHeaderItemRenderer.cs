/*
 * Header cell of the friend list that selects a sort category and direction. SetData sets the
 * label and icon for the category. StateChanged mirrors selection into the shared FriendMeasure
 * and the sort arrow. A click flips the sort direction on the data before the base click handling
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;


public class FriendListHeaderItemRenderer : BaseItemRenderer {
	public Image sortImage;
	public Image categoryImage;
	public GameObject separatorImage;
	public GameObject innerImage;
	
	public TextLocalization categoryText;
	
	private FriendMeasure _data;
	
	public override void SetData(object data) {
		// Null data is ignored, and the previous data is kept.
		if (data == null)
			return;
		_data = (FriendMeasure)data;

		this.categoryText.SetText (true, "friends_cate_" + _data.category);
		
		switch (_data.category) {
		case FriendMeasure.Category.xp:
			categoryImage.sprite = ResourceManager.GetSprite("xp", ResourceManager.AtlasName.gui);
			break;
		case FriendMeasure.Category.givers:
			categoryImage.sprite = ResourceManager.GetSprite("gift", ResourceManager.AtlasName.gui);
			break;
		case FriendMeasure.Category.league:
			categoryImage.sprite = ResourceManager.GetSprite("leaguePoint", ResourceManager.AtlasName.gui);
			break;
		case FriendMeasure.Category.order:
			categoryImage.sprite = ResourceManager.GetSprite("order-balloon-green", ResourceManager.AtlasName.gui);
			// Only the order category turns the inner image on.
			innerImage.SetActive(true);
			break;
		}
		// The first header gets no separator.
		separatorImage.SetActive (index > 0);
	}
	
	/// <summary>
	/// States other than selected and normal leave the data and the arrow unchanged.
	/// </summary>
	override public void StateChanged(States newState, States oldState) {
		switch (newState) {
		case States.selected:
			_data.selected = true;
			sortImage.enabled = true;
			break;
		case States.normal:
			_data.selected = false;
			sortImage.enabled = false;
			break;
		}

		base.StateChanged (newState, oldState);
	}
	
	public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
		// Clicking the selected header while it is ascending switches to descending and mirrors
		// the arrow. Any other click, including the first one on an unselected header, sets
		// ascending.
		if (_data.selected && _data.ascend) {
			_data.ascend = false;
			sortImage.rectTransform.localScale = GUIUtils.mirrorVector;
		} else {
			_data.ascend = true;
			sortImage.rectTransform.localScale = GUIUtils.normalVector;
		}
		base.OnPointerClick(eventData);
	}
}
