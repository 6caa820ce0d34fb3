/*
 * A toast with an icon, body text and a button. SetData reads an optional string-keyed bundle to
 * choose the icon sprite. A click runs the entry's callback and then tells the toast manager to
 * finish. The button accepts clicks only between the end of the show transition and the start of
 * the hide transition.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DefaultToast : BaseToast
{
    [SerializeField]
    protected LayoutElement iconLayoutElement;
    [SerializeField]
    protected Image icon;
    [SerializeField]
    private Button button;

    [SerializeField]
    protected TextLocalization bodyText;

    protected Dictionary<string, object> bundle;

    void Awake()
    {
        this.button.onClick.AddListener(this.OnClick);
    }

    public override void SetData(ToastQueueData toastQueueData)
    {
        base.SetData(toastQueueData);
        Invoke("SetSizeOfImage", 0.1f);
        if (toastQueueData.bundle == null)
        {
            return;
        }
        // When the entry has no bundle, the method returns before this line, so the field keeps
        // its previous value.
        this.bundle = toastQueueData.bundle as Dictionary<string, object>;
        if (this.bundle.ContainsKey("icon"))
        {
            this.icon.sprite =
                ResourceManager.GetSprite(this.bundle["icon"].ToString(), ResourceManager.AtlasName.gui);
        }
    }

    private void OnClick()
    {
        if(this.toastQueueData.callback != null)
        {
            // If building edit mode is on, it is switched off and the navigator pops a level
            // before the callback runs.
            if(Building.EDIT_MODE)
            {
                Building.EDIT_MODE = false;
                this._navigator.Pop();
            }

            this.toastQueueData.callback();
        }

        // Finish is called whether or not there is a callback.
        this._toastManager.Finish();
    }

    public override void OnShowTransitionCompleted()
    {
        base.OnShowTransitionCompleted();

        this.button.interactable = true;
    }

    public override void OnHideTransitionStarted()
    {
        base.OnHideTransitionStarted();
        
        this.button.interactable = false;
    }

    private void SetSizeOfImage()
    {
        // Example: a 200x100 sprite rect gives a ratio of 2, so an icon 40 units tall gets a
        // preferred width of 80.
        float ratio = this.icon.sprite.textureRect.width / this.icon.sprite.textureRect.height;
        this.iconLayoutElement.preferredWidth = icon.rectTransform.sizeDelta.y * ratio;
    }
}
