/*
 * A Toggle that keeps an icon sprite and a label in step with its on/off state. Start registers a
 * listener and applies the current state once. The new isOn property updates the visuals directly
 * when it is assigned through a ToggleButton reference.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ToggleButton : Toggle
{
    public Image icon;
    public Sprite onSprite;
    public Sprite offSprite;

    public TextLocalization text;
    public string onString = "On";
    public string offString = "Off";

    protected override void Start()
    {
        base.Start();
        onValueChanged.AddListener(OnValueChangedHandler);
        // Applies the initial state by hand, since onValueChanged fires only on later changes.
        OnValueChangedHandler(isOn);
    }

    private void OnValueChangedHandler(bool isOn)
    {
        // The icon is swapped only when the icon and both sprites are assigned.
        if (icon != null && onSprite != null && offSprite != null)
        {
            icon.sprite = isOn ? onSprite : offSprite;
        }
        
        // With no Localization instance, the raw strings go straight to the Text component, so
        // text must be assigned here.
        if (!Localization.instance)
        {
            text.GetComponent<Text>().text = isOn ? onString : offString;
        }
        else
        {
            if (text != null && onString != null && offString != null)
            {
                text.SetText(responseRequired: true, isOn ? onString : offString);
            }
        }
    }

    /// <summary>
    /// Hides Toggle.isOn rather than overriding it, so code holding a Toggle reference bypasses
    /// this setter.
    /// </summary>
    public new bool isOn
    {
        set
        {
            if (base.isOn == value)
            {
                return;
            }
            
            // The base setter also fires onValueChanged, so after Start the listener applies this
            // same update a second time.
            base.isOn = value;
            
            if (icon != null && onSprite != null && offSprite != null)
            {
                icon.sprite = value ? onSprite : offSprite;
            }
            
            if (!Localization.instance)
            {
                text.GetComponent<Text>().text = value ? onString : offString;
            }
            else
            {
                if (text != null && onString != null && offString != null)
                {
                    text.SetText(responseRequired: true, value ? onString : offString);
                }
            }
        }
        get { return base.isOn; }
    }
}
