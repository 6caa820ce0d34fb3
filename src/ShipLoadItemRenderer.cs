/*
 * Renders one harbor ship order line and lets the player load it. SetData sizes the slider to the
 * line's total slots and redraws it. The slider then animates from the previous line's filled
 * count to the new one. The load button runs a harbor script check. On success the view updates,
 * the owner is notified with true and the load goes to ShipLineLoadController, whose callback
 * notifies the owner again with false. On failure a gem-use popup opens, and its accept passes the
 * popup args back into SendLoadEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Thrift;

public class ShipLoadItemRenderer : BaseItemRenderer
{
	public Button loadButton;
	public Image productImage;
	public Text needsText;
	public CustomSlider availableSlider;
	public Image deliverButtonImage;
	public GameObject fullText;
	public Text storageText;
	public ButtonTrainingListener trainingListener;

	[HideInInspector]
	public int harborShipType;	

	[HideInInspector]
	public ShipOrderLine shipLine;
	[HideInInspector]
	public long productID;
	[HideInInspector]
	public int coopShipType = 3;

	float fullAlpha = 0.7f;
	float delayOnOpen = 0.4f;
	float sliderUpdateDuration = 0.8f;    
	/// <summary>
	/// Line shown before the current one; it is the start point of the fill animation and is
	/// cleared in OnEnable.
	/// </summary>
	ShipOrderLine oldShipLine;


	public virtual void Start()
	{
		this.loadButton.onClick.AddListener (LoadButton_ClickHandler);

	}
	
	public override void SetData(object data)
	{				
		this.shipLine = data as ShipOrderLine;
		
		this.availableSlider.maxValue = this.shipLine.TotalSlots;

		// Keys are cleared on every SetData, so a reused renderer keeps none from its previous
		// line.
		this.trainingListener.key.Clear ();	

		RefereshElements ();
	}
	
	void RefereshElements ()
	{
		this.productID = this.shipLine.Id;    

		SetView ();

		// The delay only applies when the slider is empty, as it is just after OnEnable resets it
		// to 0.
		float fillDelay = this.availableSlider.value == 0? delayOnOpen: 0;                     
        this.availableSlider.OnValueChanged (this.availableSlider.value);
		// Filled count is TotalSlots minus AvailableSlots. With no old line the start is 0; with
		// an old line of 5 total and 3 available and a new line of 2 available, it tweens from 2
		// to 3.
		FillAnim (oldShipLine == null? 0: oldShipLine.TotalSlots - oldShipLine.AvailableSlots, this.shipLine.TotalSlots - this.shipLine.AvailableSlots, this.sliderUpdateDuration, fillDelay, iTween.EaseType.easeOutQuad);

		oldShipLine = this.shipLine;
	}

	void SetView ()
	{
		this.loadButton.interactable = this.shipLine.AvailableSlots > 0;
  
		this.fullText.SetActive ((this.shipLine.AvailableSlots <= 0));  

		this.needsText.gameObject.SetActive ((this.shipLine.AvailableSlots > 0));    
		int resourceCount = _player.GetResourceCount (Resource.GetType (shipLine.ProductType));
		this.storageText.text = this._localization.GetNumbers (resourceCount);
		this.storageText.gameObject.SetActive ((this.shipLine.AvailableSlots > 0));  

		this.productImage.sprite = ResourceManager.GetSprite (shipLine.ProductType, ResourceManager.AtlasName.gui);
		// The arrow shows whether storage holds the order's count; a full line replaces it below.
		deliverButtonImage.sprite = ResourceManager.GetSprite (resourceCount < shipLine.ProductCount ? "harbor-not-deliverable-arrow" : "harbor-deliverable-arrow");
   
        if (this.shipLine.AvailableSlots <= 0)
		{
			// A line with no free slots dims the product image to 0.7 alpha and swaps in the full
			// arrow.
			SetAlpha (productImage, fullAlpha);
			deliverButtonImage.sprite = ResourceManager.GetSprite ("harbor-full-arrow");
		}
		else

			SetAlpha (productImage, 1);        

		this.needsText.text = "X" + this._localization.GetNumbers (this.shipLine.ProductCount);		
	}

	void FillAnim (float from, float to, float time, float delay, iTween.EaseType easeType)
	{
		// A rise of exactly one jumps straight to the target with no tween, for example from 0 to
		// 1 after opening.
		if (to - from == 1)
		{
			SetSlider (to);
			return;
		}

		// iTween calls SetSlider by name on each update, so renaming that method would stop the
		// fill from moving.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", from,
		                                              "to", to,
		                                              "time", time,
		                                              "delay", delay,
		                                              "onupdate", "SetSlider",
		                                              "easeType", easeType));
	}

	void SetSlider (float input)
	{		
		this.availableSlider.value = input;
	}

	void SetAlpha (Image image, float alpha)
	{
		Color color = image.color;
		color.a = alpha;
		image.color = color;
	}


	void OnEnable ()
	{
		oldShipLine = null;

		// The running tween is stopped before the reset, so it cannot write over the zero.
		iTween.Stop (this.gameObject);       
        SetSlider (0);
	}

	
	void ReduceAnim ()
	{
		Requirements requirements = new Requirements ();
		requirements.Add (new Requirement (shipLine.ProductType, shipLine.ProductCount));
		GUIAnimator.Reduce (requirements, this.availableSlider.transform.position, 1.5f, 0, false, false, false, new Vector3 (1.5f, 1.5f, 1.5f), this.storageText.transform.position, GUIUtils.GetColor(GUIUtils.Colors.availabledGreen));
	}

	void LoadButton_ClickHandler ()
	{
		SendLoadEvent ();
	}

	public virtual bool SendLoadEvent (BaseConfirmPopup.BasePopupArgs args = null)
	{
		// With no args, amount stays 0. Otherwise amount is the popup data as int, except that a
		// positive videoGemsGained in the payload makes it 0.
		object videoGemsGainedObj = 0;
		int amount = 0;

		if (args != null)
		{
			if (args.payload != null) args.payload.TryGetValue ("videoGemsGained", out videoGemsGainedObj);

			if (videoGemsGainedObj != null)
				amount = (int)videoGemsGainedObj > 0 ? 0 : (int)args.data;
			else
				amount = (int)args.data;

		}

		Harbor harbor = this._sceneManager.mapElements.Get<Harbor> (MapElement.Type.harbor);

		ExecutionContext context = new ExecutionContext ("harbor", harbor, "OnHarborLoadSlot");
		context.Arguments["product"] = new Variant (shipLine.ProductType);
		context.Arguments["count"] = new Variant (shipLine.ProductCount);

		// The harbor script receives the product and count; its result decides between loading and
		// the gem popup.
		bool scriptFired = _scriptEngine.FireCheck (context);

		if (scriptFired) 
		{
			FireShipLoadSlotEvent ();

			// The owner is told before the server call (true) and again in
			// LoadEventDataReceiveCallback (false).
			this._owner.DispatchCustomEvent (this.index, this.shipLine, true);

			LoadViewSet ();

			ShipLineLoadController.LoadLine (shipLine, harbor.id, amount, videoGemsGainedObj, LoadEventDataReceiveCallback);

			// Removing the key keeps a reused payload from reapplying the video gem reward.
			if (args != null && args.payload != null && args.payload.ContainsKey ("videoGemsGained"))
				args.payload.Remove ("videoGemsGained");

			return true;
		} 
		else
		{
			OpenGemUsePopup ();

			return false;
		}
	}

	/// <summary>
	/// Empty hook that subclasses override; it runs only when the script check passes.
	/// </summary>
	public virtual void FireShipLoadSlotEvent()
	{
	}

	public void OpenGemUsePopup ()
	{
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data ["overlayEnabled"] = true;
		data["title"] = "gem_use_header";
		data["message"] = "gem_use_info";
		data["buttonText"] = "consume_gem_button";

		Requirements requirements = new Requirements ();
		requirements.Add (new Requirement (shipLine.ProductType, shipLine.ProductCount));
		data ["requirements"] = requirements;


		BuyRequirementsPopup popup = (BuyRequirementsPopup)_popupManager.Add (PopupManager.PopupType.buyRequirements, data);
		// The handler unsubscribes itself before retrying, so each popup's accept triggers one
		// load attempt.
		popup.OnAccept += BuyRequirementsPopup_AcceptHandler;
	}

	public void LoadViewSet ()
	{
		ReduceAnim ();

		this._player.UpdateResourceGUI (true);
		this._player.UpdateXPGUI (true);

		SetView ();
	}

	public void LoadEventDataReceiveCallback ()
	{
		this._owner.DispatchCustomEvent (this.index, this.shipLine, false);
	}

	public void BuyRequirementsPopup_AcceptHandler (BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		sender.OnAccept -= BuyRequirementsPopup_AcceptHandler;

		SendLoadEvent (args);
	}
}
