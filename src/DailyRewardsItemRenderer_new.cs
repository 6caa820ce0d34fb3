/*
 * Builds one day of the daily reward panel: collect button, collected mark, day label, reward icon
 * and count, active or plain backgrounds, and a grey cover. The state comes from two flags,
 * availabled and collected. Every visual is chosen from their combination in a single SetData
 * pass.
 */
using UnityEngine;
using UnityEngine.UI;


public class DailyRewardsItemRenderer_new : BaseItemRenderer {
	
	public Image backgroundImage;
	public Image rewardImage;
	public Text rewardCountText;
	public TextLocalization dayCountText;
	public Image dayCountTextBackground;

	public GameObject collectedImage;

	public GameObject collectRewardButton;
	public TextLocalization collectRewardButtonText;
	public Image disableCoverImage;

	private DailyRewardsData _data;


	public override void SetData(object data) {
		_data = (DailyRewardsData)data;
		
		// The button appears only for a day that can be claimed now, meaning available and not yet
		// collected.
		this.collectRewardButton.SetActive (!_data.collected && _data.availabled);
		this.collectedImage.SetActive (this._data.collected);
		this.dayCountText.SetText(true, "day", this._data.index.ToString() + " ");
		this.collectRewardButtonText.SetText(true, "collect");
		foreach (Requirement requirement in _data.rewards) {
			// Gem rewards use a dedicated large sprite; other products use their own name as the
			// sprite key.
			if(requirement.product.name.Equals("gem")) {
				this.rewardImage.sprite = ResourceManager.GetSprite ("new-gem-big", ResourceManager.AtlasName.gui);

			} else {
				this.rewardImage.sprite = ResourceManager.GetSprite (requirement.product.name, ResourceManager.AtlasName.gui);
			}

			// Each pass overwrites the same icon and count, so the last reward in the list is the
			// one shown.
			this.rewardCountText.text = "x" + _localization.GetNumbers (requirement.count, false);
		}
		iTween.Stop (this.rewardImage.gameObject);
		// Same condition as the button, so only a claimable day is punched, to 1.2 over 1 s after
		// a 1 s delay.
		if (_data.availabled && !_data.collected)
		{
			iTween.PunchScale(this.rewardImage.gameObject,
				iTween.Hash("x", 1.2f, "y", 1.2f, "time", 1,"delay",1));
		}

		// Availability alone picks the background, so a day that is both available and collected
		// still gets the active look.
		if(_data.availabled){
			backgroundImage.sprite = ResourceManager.GetSprite ("9slice-PurchaseDailyRewardView-ItemRenderer-Background-Active", ResourceManager.AtlasName.gui);
			dayCountTextBackground.sprite = ResourceManager.GetSprite ("PurchaseDailyRewardView-ItemRenderer-days-background-Active", ResourceManager.AtlasName.gui);
		}else{
			backgroundImage.sprite = ResourceManager.GetSprite ("9slice-PurchaseDailyRewardView-ItemRenderer-Background", ResourceManager.AtlasName.gui);
			dayCountTextBackground.sprite = ResourceManager.GetSprite ("PurchaseDailyRewardView-ItemRenderer-days-background", ResourceManager.AtlasName.gui);
		}

		// The cover appears only for a day that is neither available nor collected; a collected
		// day stays uncovered.
		if (!_data.availabled && !_data.collected) {
			disableCoverImage.gameObject.SetActive (true);
		} else {
			disableCoverImage.gameObject.SetActive (false);
		}
	}

}
