/*
 * Collects a tribe name and description, rejects blank input, and asks the player to confirm the
 * creation cost in a requirements popup. The cost is read once in Start from the script variable
 * "@creationCost". The same requirements object feeds the cost list, the popup and the refresh
 * logic after creation. Accepting the popup posts a create request that carries the gem count from
 * the popup. A 200 response runs the "OnCreate" script check and event, refreshes the affected
 * GUIs, decodes the returned tribe data and opens the tribe screen. A 409 shows the duplicate-name
 * alert.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Thrift.Protocol;
using Thrift.Transport;
using System;

public class TribeCreateView : TribeBaseView 
{	 
	[SerializeField] private InputField nameInput;
	[SerializeField] private InputField descriptionInput;
	[SerializeField] private TextLocalization guideMessage;
	private PersianText guideMessageText;
	[SerializeField] private Button creatButton;
	[SerializeField] private ListUI costListUI;

	private Requirements requirements;

	// Use this for initialization
	void Start () 
	{
		creatButton.onClick.AddListener(OnCreateButtonClick);
		guideMessage.gameObject.SetActive (false);
		guideMessageText = guideMessage.GetComponent<PersianText> ();
		// The cost map is evaluated in the "tribe" execution context, so Start must run before any
		// click uses requirements.
		requirements = new Requirements(_scriptEngine.GetVariable("@creationCost", new ExecutionContext("tribe")).AsMap);
		// The cost list UI takes its data as an ArrayList, so each requirement is copied into one.
		ArrayList list = new ArrayList ();
		foreach (Requirement r in requirements) {
			list.Add (r);
		}
		costListUI.data = list;
	}

	private void OnCreateButtonClick() 
	{
		guideMessage.gameObject.SetActive (false);
		// The Trim test catches whitespace-only input, for example "   ", which passes
		// IsNullOrEmpty. The name is checked before the description, so only one alert shows at a
		// time.
		if (string.IsNullOrEmpty (nameInput.text) || nameInput.text.Trim () == string.Empty) {
			guideMessage.SetText (true, "tribe_screen_create_empty_name_field_alert");
			guideMessageText.color = Color.red;
			guideMessage.gameObject.SetActive (true);
			return;
		} else if (string.IsNullOrEmpty (descriptionInput.text) || descriptionInput.text.Trim () == string.Empty) {
			guideMessage.SetText (true, "tribe_screen_create_empty_description_field_alert");
			guideMessageText.color = Color.red;
			guideMessage.gameObject.SetActive (true);
			return;
		}

		Dictionary<string,object> args = new Dictionary<string, object>();
		args["overlayEnabled"] = true;
		args["title"] = "tribe_create_confirmation_popup_title";
		args["message"] = "tribe_create_confirmation_popup_message";
		args["buttonText"] = "tribe_create_confirmation_popup_button_text";
		args["requirements"] = requirements;
		// The cast relies on the popup manager returning a ConfirmRequirementsPopup for this popup
		// type.
		ConfirmRequirementsPopup popup = (ConfirmRequirementsPopup)_popupManager.Add(PopupManager.PopupType.confirmRequirements, args);
		popup.OnAccept += ConfirmRequirementsPopup_AcceptHandler;
	}

	private void ConfirmRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		// The popup's accept data is unboxed as an int and sent as the "gems" parameter.
		RequestTribeCreation((int)args.data);
	}

	private void RequestTribeCreation(int gemCount)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("name", nameInput.text);
		parameters.Add ("description", descriptionInput.text);
		parameters.Add ("status", "2");
		parameters.Add ("gems", gemCount.ToString ());
		parameters.Add ("cgem", _player.pearl.ToString ());
		// The parameters are escaped into a key-value string and posted to baseURL plus
		// "tribe/create".
		SendRequestWrapper.Send (_appController.baseURL + "tribe/create", 
			Toolbox.ConvertDicToKeyValueStringWithEscape(parameters), RequestTribeCreation_Callback, Request.RequestType.POST, true); 
	}

	private void RequestTribeCreation_Callback(NetworkResult result)
	{
		// Any response code other than 200 or 409 leaves the screen unchanged.
		if ((int)result.response == 200) 
		{
			// FireCheck must pass before FireEvent runs. If the check fails, nothing further
			// happens on the client.
			if (_scriptEngine.FireCheck (new ExecutionContext ("tribe", null, "OnCreate")))
			{
				if (_scriptEngine.FireEvent (new ExecutionContext ("tribe", null, "OnCreate"))) 
				{
					// The money and gem displays are refreshed only when the cost includes that
					// resource type.
					if(requirements.Find(x=>x.product.type == Resource.Type.money) != null)
					{
						_player.UpdateMoneyGUI();
					}
					if(requirements.Find(x=>x.product.type == Resource.Type.gem) != null)
					{
						_player.UpdateGemGUI();
					}
					// The loop breaks on the first other resource type, so UpdateResourceGUI runs
					// at most once.
					foreach (Requirement r in requirements)
					{
						//money and gem are already updated. Others have to be updated through resources.
						if(r.product.type != Resource.Type.money && r.product.type != Resource.Type.gem)
						{
							_player.UpdateResourceGUI();
							break;
						}
					}
					// The response body is read as compact-protocol tribe data into a fresh
					// object. FireDataChanged runs after the read so listeners see complete data,
					// and only then is the tribe screen pushed.
					_player.tribe.tribeData = new Thrift.TribeData ();
					_player.tribe.tribeData.Read(new TCompactProtocol (new TMemoryBuffer (result.data)));
					_player.tribe.FireDataChanged ();
					_navigator.Push (Navigator.ScreenType.tribe);
				} else
				{
					Debug.LogError("Script check did not pass for tribe creation. Tribe was created but required resources could not be reduced.");
				}
			}
		}
		else if((int)result.response == 409)
		{
			// A 409 response is treated as a name conflict.
			guideMessage.SetText(true, "tribe_screen_create_repetitive_name_field_alert");
			guideMessageText.color = Color.red;
			guideMessage.gameObject.SetActive (true);
		}
	}
}
