/*
 * Fills a co-op reward button from a list of requirements. Each SetData clears the previous icons,
 * stops any running tween and hides every graphic, then adds one gui-atlas icon per requirement
 * under the grid, shows the first requirement's count and fades everything in over 1.5 seconds.
 * iTween calls SetAllGraphicsAlpha by name on each update, so its name and float parameter must
 * stay as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoopRewardButtonItemRenderer : BaseItemRenderer {
	public Image button;
	public Text count;
	public Transform resourceGrid;

	List<Image> resourceImages = new List<Image>();
	List<Requirement> requirements = new List<Requirement>();

    public override void SetData(object data) {
		Reset();

		requirements = data as List<Requirement>;

		AddResourceImages();
		// Only the first requirement's count is shown, so an empty or null list throws here.
		count.text = _localization.GetNumbers(requirements[0].count);

		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 1.5f, "onupdate", "SetAllGraphicsAlpha", "easeType", iTween.EaseType.easeOutSine));
    }

	void Reset() {
		RemoveResourceImages();
		iTween.Stop(gameObject);
		SetAllGraphicsAlpha(0);
	}

	void RemoveResourceImages() {
		foreach (var resource in resourceImages) {
			Destroy(resource.gameObject);
		}

		resourceImages.Clear();
	}

	void AddResourceImages() {
		foreach (var requirement in requirements) {
			var gameObject = new GameObject("reource");
			var image = gameObject.AddComponent<Image>();
			image.sprite = ResourceManager.GetSprite(requirement.product.type.ToString(), ResourceManager.AtlasName.gui);
			// New icons start hidden so they fade in with the rest.
			SetAlpha(image, 0);
			gameObject.transform.SetParent(resourceGrid);
			gameObject.transform.localScale = Vector2.one;
			resourceImages.Add(image);
		}
	}

	public List<Requirement> GetRequirement() {
		return requirements;
	}

	void SetAllGraphicsAlpha(float alpha) {
		SetAlpha(button, alpha);
		SetAlpha(count, alpha);

		foreach (var image in resourceImages) {
			SetAlpha(image, alpha);
		}
	}

	void SetAlpha(MaskableGraphic graphic, float alpha) {
		Color newColor = graphic.color;
		newColor.a = alpha;
		graphic.color = newColor;
	}
}
