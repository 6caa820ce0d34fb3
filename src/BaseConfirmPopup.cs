using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Base of the popups that ask the player to accept or cancel. The accept and cancel buttons close the
/// popup and raise OnAccept or OnCancel with the data of the choice and the popup's payload; the
/// subclasses change what accepting does.
/// </summary>
public class BaseConfirmPopup : BasePopup
{
    /// <summary>
    /// What an accept or cancel hands its listeners: the data of the choice (for example the gems
    /// spent) and the popup's payload, besides the popup and its type.
    /// </summary>
    public class BasePopupArgs : PopupEvent.BasePopupArgs
    {
        public object data;
        public Dictionary<string, object> payload;

        public BasePopupArgs(object data, Dictionary<string, object> payload) : base(PopupManager.PopupType.none)
        {
            this.data = data;
            this.payload = payload;
        }
    }

    public delegate void AcceptHandler(BaseConfirmPopup sender, BasePopupArgs args);

    public event AcceptHandler OnAccept;
    public event AcceptHandler OnCancel;

    public Button acceptButton;
    public Button cancelButton;

    protected AdsManager _adsManager { get { return AdsManager.Instance; } }

    protected virtual void Start()
    {
        acceptButton.onClick.AddListener(AcceptButton_clicked);
        cancelButton.onClick.AddListener(CancelButton_clicked);
    }

    protected virtual void AcceptButton_clicked()
    {
        _popupManager.RemoveWithAnimation(type);
        CallAcceptEvent(null);
    }

    protected virtual void CancelButton_clicked()
    {
        _popupManager.RemoveWithAnimation(type);
        CallCancelEvent();
    }

    /// <summary>
    /// Closing a confirm popup by its overlay counts as cancelling it.
    /// </summary>
    protected override void OverlayClicked()
    {
        base.OverlayClicked();
        CallCancelEvent();
    }

    protected void CallAcceptEvent(object data)
    {
        if (OnAccept != null)
        {
            OnAccept(this, CreateArgs(data));
        }
    }

    protected void CallCancelEvent()
    {
        if (OnCancel != null)
        {
            OnCancel(this, CreateArgs(null));
        }
    }

    /// <summary>
    /// Accepts after a rewarded video stood in for the payment: the payload's videoGemsGained holds
    /// the gems the video was worth, so listeners count no gems as spent.
    /// </summary>
    protected void CallTapsellAcceptEvent(int gemCount)
    {
        if (payload == null)
        {
            payload = new Dictionary<string, object>();
        }
        payload["videoGemsGained"] = gemCount;
        CallAcceptEvent(gemCount);
    }

    private BasePopupArgs CreateArgs(object data)
    {
        BasePopupArgs args = new BasePopupArgs(data, payload);
        args.type = type;
        args.popup = this;
        return args;
    }
}
