/*
 * Asks the player to confirm a gem cost read from the opening bundle, and sends them to the
 * purchase screen when their balance is too low.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmGemPopup : SimpleConfirmPopup {
    public TextLocalization buttonText;
    private int gemCount;
    private string buttonString = string.Empty;

    public override void Open(object data = null) {
        base.Open(data);
        if (bundle != null) {
            if (bundle.ContainsKey("gemCount")) {
                gemCount = (int) bundle["gemCount"];
            }
        }
        buttonText.SetText(true,gemCount.ToString());
    }

    /// <summary>
    /// Only checks the balance; no gems are deducted here, and the accept event carries gemCount.
    /// </summary>
    protected override void AcceptButton_clicked() {
        if (!_purchaseManager.HasEnoughGems(gemCount)) {
            _navigator.Push(Navigator.ScreenType.purchase);
            _popupManager.RemoveAll();
            return;
        }
        CallAcceptEvent(gemCount);
        _popupManager.RemoveWithAnimation(PopupManager.PopupType.confirmGem);
    }
}
