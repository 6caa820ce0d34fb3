/*
 * Extends the Unity UI slider so that a Text label is rewritten whenever the value changes. The
 * label can show a plain number, a ratio to the maximum, a percentage or a time, optionally
 * counted down from the maximum and passed through Localization number conversion. Start,
 * OnEnable, the slider's change event and the hiding value setter all lead into OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CustomSlider : Slider
{
    public enum labelFormat
    {
        Normal = 0,
        Ratio = 1,
        Time = 2,
        Percentage = 3
    }

    public Text label;
    public RectTransform rectFill;
    public bool roundNum = true;
    public bool persian = true;
    public bool reverseMode;
    public labelFormat format;
    public bool showLabel;

    protected override void Start()
    {
        base.Start();
        // Keeps the label in step with drags and any other change that raises the slider's event.
        onValueChanged.AddListener((value) => { OnValueChanged(value); });
        if (rectFill != null)
            fillRect = rectFill;

        // Fills the label for the starting value, which raised no change event.
        OnValueChanged(value);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnValueChanged(value);
    }

    public void OnValueChanged(float newValue)
    {
        // Floor, not round: 3.7 shows as 3, and -0.5 as -1.
        if (roundNum == true)
            newValue = Mathf.Floor(newValue);

        // "n0" adds the current culture's group separator, so 1234 becomes "1,234" under an
        // English culture.
        string sVal = newValue.ToString("n0");
        string sMax = maxValue.ToString("n0");

        switch (format)
        {
            case labelFormat.Normal:
                // The reversed text skips "n0": max 10 and value 3 give "7", and 1234 has no
                // separator.
                if (reverseMode == true)
                    label.text = (maxValue - newValue).ToString();
                else
                    label.text = sVal;

                break;

            case labelFormat.Ratio:
                label.text = sVal + " / " + sMax;
                break;

            case labelFormat.Percentage:
                label.text = sVal + "%";
                break;

            case labelFormat.Time:
                int time;
                // The int cast truncates toward zero, so with max 60 and value 15.9, reverse
                // passes 44.
                if (reverseMode == true)
                    time = ((int) (maxValue - newValue));
                else
                    time = ((int) newValue);

                label.text = Toolbox.ConvertToTimeFormat(time);
                break;

            default: break;
        }

        if (persian == true) label.text = Localization.instance.GetNumbers(label.text, false);
    }

    public new float value
    {
        get { return base.value; }
        set
        {
            // The new keyword hides base.value, so only code holding a CustomSlider reference
            // reaches this setter; equal values return early with no label rebuild.
            if (base.value == value) return;
            base.value = value;
            OnValueChanged(value);
        }
    }
}
