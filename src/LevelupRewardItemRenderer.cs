/*
 * Displays a level-up reward icon and counts its label up from 0 to the reward amount over 1.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using System.Linq;


public class LevelupRewardItemRenderer : BaseItemRenderer {

	[SerializeField]
	private Image icon;
	
	[SerializeField]
	private Text label;

	internal Requirement reward;
	
	override public void SetData(object data) {
		reward = data as Requirement;
		icon.sprite = ResourceManager.GetSprite (reward.product.name, ResourceManager.AtlasName.gui);

		// UpdateValue is called by name on each tween update, writing the current value into the
		// label.
		iTween.ValueTo (gameObject, iTween.Hash(
			"from", 0,
			"to", reward.count,
			"time", 1.5,
			"onupdate", "UpdateValue"
		));
	}

	void UpdateValue (int newValue)
	{
		label.text = _localization.GetNumbers (newValue, false);
	}

}
