/*
 * Renders one daily reward day: a cover over days that are collected or not yet available, a
 * collected mark, the day label, and the reward icon and count. An available day also gets a punch
 * on its icon.
 */
using UnityEngine;
using UnityEngine.UI;


public class DailyRewardsItemRenderer : BaseItemRenderer {

	public Image backgroundImage;
	public Image rewardImage;
	public Text rewardCountText;
	public TextLocalization dayCountText;
	public Outline rewardCountOutline;
	public Shadow rewardCountShadow;

	public GameObject collectedImage;

	public GameObject availableReward;
	public GameObject coverImage;

	private DailyRewardsData _data;
	private Image state;


	public override void SetData(object data) {
		this._data = (DailyRewardsData)data;

		// Available and uncollected is the only combination left uncovered.
		bool covered = this._data.collected || !this._data.availabled;
		this.coverImage.SetActive (covered);
		this.availableReward.SetActive (!covered);
		this.collectedImage.SetActive (this._data.collected);
		this.dayCountText.SetText(true, "day", this._data.index.ToString() + " ");

		// Each pass overwrites the same icon and text, so with several rewards the last one stays
		// shown.
		foreach (Requirement requirement in _data.rewards) {
			this.rewardImage.sprite = ResourceManager.GetSprite (requirement.product.name, ResourceManager.AtlasName.gui);
			this.rewardCountText.text = "x" + _localization.GetNumbers (requirement.count, false);
		}
		// Stopping first keeps repeated SetData calls from stacking punches.
		iTween.Stop (this.rewardImage.gameObject);
		if (_data.availabled) {
			// Punches to 1.2 on x and y over 1 s, after a 1 s delay.
			iTween.PunchScale(this.rewardImage.gameObject,
				iTween.Hash("x", 1.2f, "y", 1.2f, "time", 1,"delay",1));
		}

	}



}
