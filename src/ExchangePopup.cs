/*
 * Confirm popup that lists a store pack's outcomes and prices its accept button with the pack's
 * cost. On accept it fires the accept event, closes itself and animates each outcome from the
 * list's position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CrownsLib.Exts;

public class ExchangePopup : BaseConfirmPopup
{
    public TextLocalization titleText;
    public TextLocalization acceptButtonText;
    public ListUI list;
    public Image acceptButtonImage;

    Outcomes outcomes;

    public override void Open(object data = null)
    {
        base.Open(data);
        
        // The title is optional; without a "title" entry in the bundle, the prefab's text stays as
        // it is.
        if (bundle.ContainsKey("title"))
        {
            titleText.SetText(true, bundle["title"] as string);
        }
        var pack = payload["pack"] as StorePack;
       
        outcomes = pack.outcomes;

        list.data = new System.Collections.ArrayList(outcomes);
        acceptButtonImage.sprite = ResourceManager.GetSprite(pack.cost.product.type.ToString(), ResourceManager.AtlasName.gui);
        acceptButtonText.SetText(true, "consume_gem_button", pack.cost.count);
    }

    protected override void AcceptButton_clicked()
    {
        CallAcceptEvent(null);
        _popupManager.RemoveWithAnimation(PopupManager.PopupType.exchange);
        // The accept event and the removal already ran, so a pack with no outcomes still closes
        // the popup.
        if(outcomes == null || outcomes.Count == 0)
        {
            return;
        }
        foreach (Outcome item in outcomes)
        {
            GUIAnimator.Achieve(item, this.list.transform.position, 1.5f);
        }
    }
}
