/*
 * Lists the resources an action needs and lets it proceed once every listed requirement is met.
 * Open copies only requirements with a positive count and fills the texts and list from the
 * bundle. When accept is pressed with something missing, it opens a BuyRequirementsPopup for the
 * same requirements. After that popup accepts, it runs the accept check again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ConfirmRequirementsPopup : BaseConfirmPopup {
    protected Requirements requirements;
    public TextLocalization titleText;
    public TextLocalization messageText;
    public TextLocalization acceptButtonText;
    public ListUI list;
    protected string[] messageArgs;
    protected string titleString = string.Empty;
    protected string messageString = string.Empty;
    protected string buttonString = string.Empty;
    /// <summary>
    /// Gem amount reported with the accept event; only CompleteRequirementsPopup_AcceptHandler sets
    /// it, and Open does not reset it.
    /// </summary>
    int gemCount;
    public override void Open(object data = null) {
        base.Open(data);
        
        // The bundle must carry a requirements entry. Zero-count entries are dropped, so they are
        // neither shown nor checked.
        var originalRequirements = (Requirements)bundle["requirements"];
        requirements = new Requirements();
        foreach (var req in originalRequirements) {
            if (req.count>0) {
                requirements.Add(req);    
            }
            
        }

        if (bundle.ContainsKey("title")) {
            titleString = bundle["title"] as string;
        }
        if (bundle.ContainsKey("message")) {
            messageString = bundle["message"] as string;
        }
        if (bundle.ContainsKey("message_args")) {
            messageArgs = bundle["message_args"] as string[];
        }
        if (bundle.ContainsKey("buttonText")) {
            buttonString = bundle["buttonText"] as string;
        }

        titleText.SetText(true, titleString);
        messageText.SetText(true, messageString, messageArgs);
        acceptButtonText.SetText(true, buttonString);
        list.Invalidate();
        list.data = new System.Collections.ArrayList(requirements);
    }

    protected override void AcceptButton_clicked() {
        if (isAvailable()) {
            CallAcceptEvent(gemCount);
            _popupManager.RemoveWithAnimation(PopupManager.PopupType.confirmRequirements);
            return;
        }
        var bundle = new Dictionary<string, object>();
        bundle["title"] = "gem_use_header";
        bundle["message"] = "gem_use_info";
        bundle["buttonText"] = "consume_gem_button";
        bundle["overlayEnabled"] = true;
        // Passes this popup's filtered requirements, which the buy popup then reduces to the
        // shortfall.
        bundle["requirements"] = this.requirements;
        var pop = (BuyRequirementsPopup)(object)_popupManager.Add(PopupManager.PopupType.buyRequirements, bundle);
        pop.OnAccept += CompleteRequirementsPopup_AcceptHandler;
    }
    /// <summary>
    /// Picks the gem amount to report. A positive videoGemsGained in the payload gives 0; otherwise
    /// args.data is cast to int. A missing key makes TryGetValue set gemGained to null, and a null
    /// payload leaves the initial 0, so both cases fall through to args.data. It then unsubscribes
    /// and reruns AcceptButton_clicked, which accepts if every requirement now reports enough and
    /// otherwise opens another buy popup.
    /// </summary>
    void CompleteRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BasePopupArgs args=null) {
        object gemGained=0;
        if (args!=null) {
            if (args.payload!=null) {
                args.payload.TryGetValue("videoGemsGained", out gemGained);   
            }
            if (gemGained!=null) {
                gemCount=(int)gemGained>0?0:(int)args.data;
            }
            else {
                gemCount=(int)args.data;
            }    
        }
        
        sender.OnAccept -= CompleteRequirementsPopup_AcceptHandler;
        AcceptButton_clicked();
        
    }

    bool isAvailable() {
        foreach (var r in requirements) {
            if (!r.enough) {
                return false;
            }
        }
        return true;
    }
}
