/*
 * Confirmation popup that sells part of a stored product back to the system. Open reads the
 * storage and requirement from the bundle and starts the amount at half the available count,
 * rounded up. Increase and Decrease keep the amount between 1 and the available count and refresh
 * the labels. Accepting runs the script engine's OnSystemSell check, fires the event and queues a
 * network event, animates the money gain, refreshes the player GUIs and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SystemSellPopup : BaseConfirmPopup
{
    public Image productImage;
    public TextLocalization titleText;
    public TextLocalization messageText;
    public TextLocalization priceText;
    public TextLocalization countText;
    Storage storage;
    Requirement requirement;
    int count;
    public override void Open(object data = null)
    {
        base.Open(data);
        storage = (Storage)bundle["storage"];
        // The key is spelled "requirment", and callers must use the same spelling.
        requirement = (Requirement)bundle["requirment"];

        productImage.sprite = ResourceManager.GetSprite(requirement.product.name, ResourceManager.AtlasName.gui);
        messageText.SetText(true, "system_sell_body_dealer", _localization.GetString(requirement.product.name));

        // For example, 5 available gives Ceil(2.5) = 3.
        count = (int)Mathf.Ceil(requirement.product.numAvailables / 2f);
        UpdateRequirment();
    }
    void UpdateRequirment()
    {
        countText.SetText(false, count.ToString());
        priceText.SetText(false, GetSellPrice().ToString());
    }
    public void Increase()
    {
        // Clamps at the available count, so with 4 available and a count of 4 the value stays 4.
        count = Mathf.Clamp(count + 1, 1, requirement.product.numAvailables);
        UpdateRequirment();
    }
    public void Decrease()
    {
        count = Mathf.Clamp(count - 1, 1, requirement.product.numAvailables);
        UpdateRequirment();
    }
    protected override void AcceptButton_clicked()
    {
        var context = new ExecutionContext("storage", storage, "OnSystemSell");
        context.Arguments["product"] = new Variant(requirement.product.name);
        context.Arguments["amount"] = new Variant(count);
        // The network event is queued only when FireEvent succeeds, but the reward animation, GUI
        // refresh and close run whenever the check passes.
        if (_scriptEngine.FireCheck(context))
        {
            if (ScriptEngine.instance.FireEvent(context))
            {

                var dicparam = new Dictionary<string, string>();
                dicparam.Add("product", requirement.product.name);
                // The building id key name comes from a script constant rather than a literal.
                dicparam.Add(_scriptEngine.GetConstant("BUILDING_ID"), storage.id.ToString());
                dicparam.Add("amount", count.ToString());

                _networkManager.AddEvent("OnSystemSell", dicparam);
            }


            GUIAnimator.Achieve(new Requirement("money", GetSellPrice()), priceText.transform.position, 1.5f);
            _player.UpdateMoneyGUI(true);
            _player.UpdateResourceGUI(true);
            _popupManager.RemoveWithAnimation(PopupManager.PopupType.systemSell);

            CallAcceptEvent(null);
        }
        else
        {
            Debug.Log("Sell Error");

        }
    }

    int GetSellPrice()
    {
        // Price times count times the storage's @systemSellRatio, rounded up; a price of 10, count
        // 3 and ratio 0.5 give 15.
        return (int)Mathf.Ceil(requirement.product.price * count * _scriptEngine.GetVariable("@systemSellRatio", new ExecutionContext("storage", storage)).AsFloat);

    }

}
