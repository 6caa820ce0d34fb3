/*
 * Shows a product tooltip in one of two layouts. A locked product hides the title, timer, storage
 * and requirement parts, shows only the unlock level text and shrinks the panel to 450 by 150. An
 * unlocked product restores the original size and shows time, stock, and either its requirements
 * or the free text.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections;

public class SingleFactoryResourceTooltip : BaseTooltip{

	[SerializeField] TextLocalization titleTextLocalization;
	[SerializeField] TextLocalization timeTextLocalization;
	[SerializeField] TextLocalization storageTextLocalization;
	[SerializeField] TextLocalization freeTextLocalization;
	[SerializeField] ListUI requirementsList;
    [SerializeField] GameObject timerImageGO, titleImageGO;

	Vector2 rectSize;
	RectTransform rectTransform;

	public override void SetData(object data){
		// The size is cached on the first call, before any shrinking, so rectSize keeps the prefab
		// size even when the first product is locked.
		if (rectTransform==null) {
			SetRect();
		}
		Product product = (Product)data;
	    titleTextLocalization.gameObject.SetActive(!product.locked);
		titleTextLocalization.SetText(true, product.name);
        timerImageGO.SetActive(!product.locked);
        titleImageGO.SetActive(!product.locked);
        timeTextLocalization.gameObject.SetActive(!product.locked);
		storageTextLocalization.gameObject.SetActive(!product.locked);
		// The list and the free text are never shown together: the list needs an unlocked product
		// with at least one requirement, and the free text covers every other case.
		requirementsList.gameObject.SetActive(!product.locked && product.requirements.Count>0);
		freeTextLocalization.gameObject.SetActive(product.locked || product.requirements.Count==0);
		if (product.locked) {
			freeTextLocalization.SetText(true, "locked_building", _localization.GetNumbers(product.unlockLevel, false));	
			rectTransform.sizeDelta = new Vector2(450f, 150f);
		} else {
			rectTransform.sizeDelta = rectSize;
			timeTextLocalization.SetText(false, Toolbox.ConvertToTimeFormat(product.productionTime));
			storageTextLocalization.SetText(false, product.numAvailables.ToString());
			if (product.requirements.Count==0) {
				freeTextLocalization.SetText(true, "free");		
			} else {	
				requirementsList.data = new ArrayList(product.requirements);
			}			
		}
	}

	void SetRect () {
		rectTransform = GetComponent<RectTransform>();
		rectSize = rectTransform.sizeDelta;
	}
	
}
