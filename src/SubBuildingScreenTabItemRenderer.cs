/*
 * Draws a sub-building screen tab with an availability badge and sprites chosen by state. SetData
 * redraws by calling StateChanged with the current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubBuildingScreenTabItemRenderer: MenuItemRenderer
{
	public SubBuildingMenuTabData _data = null;
	public Image numAvailablesBadge;
	public Text numAvailablesText;
	public Image tabImage;

	private Image background;
	/// <summary>
	/// The background is cached here because StateChanged uses it on every redraw.
	/// </summary>
	private void Awake()
	{
		this.background = GetComponent<Image>();
	}

	public override void SetData(object data)
	{
		_data = data as SubBuildingMenuTabData;

		this.numAvailablesBadge.gameObject.SetActive(this._data.numAvailablesForTab > 0);
		this.numAvailablesText.gameObject.SetActive(this._data.numAvailablesForTab > 0);

		if(this._data.numAvailablesForTab > 0)
		{
			this.numAvailablesText.text = _localization.GetNumbers(this._data.numAvailablesForTab, false);
		}

		this.SetNewBadge();
		this.StateChanged(this.currentState, States.disabled);
	}

	public override void StateChanged(States newState, States oldState)
	{
		base.StateChanged(newState, oldState);

		// Disabled and down states keep whatever sprites were set last.
		if(newState == States.disabled || newState == States.down)
		{
			return;
		}

		string bgSpriteName = newState == States.selected?
									 "subbuildingscreen-tab-selected" : "subbuildingscreen-tab-normal";

		this.background.sprite = ResourceManager.GetSprite(bgSpriteName, ResourceManager.AtlasName.gui);

		// For subMenuIndex_Aka_Type 2, tabIndex 1 and the selected state, the name is
		// subbuildingscreen2-tab1-selected.
		string tabButtonSpriteName = newState == States.selected?
									 $"subbuildingscreen{this._data.subMenuIndex_Aka_Type}-tab{this._data.tabIndex}-selected" : 
									 $"subbuildingscreen{this._data.subMenuIndex_Aka_Type}-tab{this._data.tabIndex}-normal" ;

		this.tabImage.sprite = ResourceManager.GetSprite(tabButtonSpriteName, ResourceManager.AtlasName.gui);

		// The tab image is resized to the sprite's pixel size, so each tab sprite sets its own
		// size.
		this.tabImage.rectTransform.sizeDelta = new Vector2(this.tabImage.sprite.rect.width, this.tabImage.sprite.rect.height);
	}

	public void SetNewBadge()
	{

	}
}
