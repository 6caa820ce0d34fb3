using UnityEngine;

/// <summary>
/// Shows one tooltip at a time for a tooltip trigger: a copy of the trigger's tooltip item, given the
/// trigger's data, placed at the trigger and following it while it moves, faded in. Showing another
/// tooltip or hiding destroys the shown one.
/// </summary>
public class ToolTipManager : NorletraObject
{
    /// <summary>
    /// How a trigger's tooltip appears; a trigger holds one as its appearance.
    /// </summary>
    [System.Serializable]
    public class TooltipAppearance
    {
    }

    private const float fadeTime = 0.2f;

    private static ToolTipManager _instance;

    public event System.Action<ToolTipManager, BaseTooltip> OnTooltipShow;
    public event System.Action<ToolTipManager, BaseTooltip> OnTooltipHide;

    private BaseToolTipTrigger _trigger;
    private BaseTooltip _tooltip;

    public void ShowToolTip(BaseToolTipTrigger trigger, object data)
    {
        HideToolTip();

        _trigger = trigger;
        _tooltip = Instantiate(trigger.toolTipItem);
        trigger.myTooltip = _tooltip;
        _tooltip.SetData(data);
        // A trigger outside the canvas gets no tooltip: SetPosition hides it again.
        if (!_tooltip.SetPosition(trigger.transform.position))
        {
            return;
        }

        trigger.OnPositionChange += Trigger_OnPositionChangeHandler;
        _tooltip.UpdateAlpha(0f);
        iTween.ValueTo(_tooltip.gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", fadeTime,
            "onupdate", "UpdateAlpha"));

        if (OnTooltipShow != null)
        {
            OnTooltipShow(this, _tooltip);
        }
    }

    public void HideToolTip()
    {
        if (_tooltip == null)
        {
            return;
        }

        BaseToolTipTrigger trigger = _trigger;
        BaseTooltip tooltip = _tooltip;
        _trigger = null;
        _tooltip = null;

        // Listeners hear of the hide while the trigger still holds its tooltip.
        if (OnTooltipHide != null)
        {
            OnTooltipHide(this, tooltip);
        }
        trigger.OnPositionChange -= Trigger_OnPositionChangeHandler;
        trigger.myTooltip = null;
        Destroy(tooltip.gameObject);
    }

    private void Trigger_OnPositionChangeHandler(BaseToolTipTrigger sender, PositionChangedEventArgs args)
    {
        _tooltip.SetPosition(args.position);
    }

    public static ToolTipManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ToolTipManager>();
            }
            return _instance;
        }
    }
}
