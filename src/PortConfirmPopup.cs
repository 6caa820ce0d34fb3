/*
 * Confirms a port order taken from the bundle's "order" entry. If its requirement is met, accept
 * fires the accept event straight away. Otherwise it opens a buy-requirements popup, and when that
 * popup accepts it forwards the reported gem count, closes itself and clears "videoGemsGained"
 * from both payloads.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PortConfirmPopup : BaseConfirmPopup
{
    public TextLocalization titleText;
    public ListUI list;

    protected PortOrder order;
    List<Requirement> requirements;
    /// <summary>
    /// Gems spent through the buy-requirements popup. It keeps its previous value, initially 0,
    /// when accept succeeds directly.
    /// </summary>
    int gemUsed;

    public override void Open(object data = null)
    {
        base.Open(data);

        order = (PortOrder)bundle["order"];

        titleText.SetText(true, "popup_port_title");

        // The list holds only the order's single requirement, so availability depends on that
        // requirement alone.
        requirements = new Requirements { order.requirement };

        list.Invalidate();
        list.data = new ArrayList(requirements);
    }


    protected override void AcceptButton_clicked()
    {
        if (isAvailable() == true)
        {
            CallAcceptEvent(gemUsed);
            _popupManager.RemoveWithAnimation(type);
        }
        else
        {
            var data = new Dictionary<string, object>();
            data["title"] = "gem_use_header";
            data["buttonText"] = "consume_gem_button";
            data["requirements"] = requirements;

            var popup = _popupManager.Add(PopupManager.PopupType.buyRequirements, data) as BuyRequirementsPopup;
            // The handler removes this subscription itself once the buy popup accepts.
            popup.OnAccept += CompleteRequirementsPopup_AcceptHandler;
        }
    }

    void CompleteRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args = null)
    {
        if (args != null)
        {
            object videoGemsGained = 0;
            if ((args.payload != null) && args.payload.ContainsKey("videoGemsGained"))
                args.payload.TryGetValue("videoGemsGained", out videoGemsGained);
            if (videoGemsGained != null)
            {
                // If a video granted any gems, no gems count as used; otherwise the sender's data
                // is taken as the gem count. For example, 5 gives gemUsed 0, while 0 gives
                // args.data.
                gemUsed = ((int) videoGemsGained) > 0 ? 0 : (int) args.data;
                // The value is copied into this popup's payload before the accept event fires and
                // is removed again after it.
                if (payload.ContainsKey("videoGemsGained"))
                {
                    payload["videoGemsGained"] = videoGemsGained;
                }
                else
                {
                    payload.Add("videoGemsGained", videoGemsGained);
                }
                
            }
            else
            {
                gemUsed = (int)args.data;
            }
        }
        sender.OnAccept -= CompleteRequirementsPopup_AcceptHandler;
        CallAcceptEvent(gemUsed);
        _popupManager.RemoveWithAnimation(type);
        if ((args != null) && (args.payload != null))
        {
            args.payload.Remove("videoGemsGained");    
        }

        if (payload != null)
        {
            payload.Remove("videoGemsGained");
        }
    }

    bool isAvailable()
    {
        // Returns true for an empty list and false as soon as any requirement is not enough.
        foreach (var requirement in requirements)
        {
            if (requirement.enough == false)
            {
                return false;
            }
        }

        return true;
    }
}
