/*
 * Shows or hides a tooltip through the tooltip manager according to an interaction mode, and
 * reports movement of the trigger while it has a tooltip. In Down mode the tooltip shows on press
 * and hides on release. In Release mode each release toggles it, and a null myTooltip is read as
 * none being open. Update compares positions every frame and raises OnPositionChange with the new
 * position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseToolTipTrigger : NorletraObject
{
    public InterractionModes interractionMode;
    public ToolTipManager.TooltipAppearance appearance;
    public BaseTooltip toolTipItem;

    [HideInInspector]
    public BaseTooltip myTooltip;

    public object data;

    protected Vector3 lastPosition;

    void Awake()
    {
        // Seeds the stored position, so the first Update only reports a change if the trigger has
        // actually moved.
        this.lastPosition = this._transform.position;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        TriggerDown();
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        TriggerUp();
    }

    public virtual void OnDisable()
    {
        if (this.myTooltip != null)
        {
            // Disabling the trigger hides the tooltip whenever one is assigned to it.
            this._tooltipManager.HideToolTip();
        }
    }

    internal void TriggerDown()
    {
        if (interractionMode == InterractionModes.Down)
        {
            this._tooltipManager.ShowToolTip(this, this.data);
        }
    }

    internal void TriggerUp()
    {
        if (interractionMode == InterractionModes.Release)
        {
            if (this.myTooltip == null)
            {
                this._tooltipManager.ShowToolTip(this, this.data);
            }
            else
            {
                this._tooltipManager.HideToolTip();
            }
        }
        if (interractionMode == InterractionModes.Down)
        {
            this._tooltipManager.HideToolTip();
        }
    }

    void Update()
    {
        // Positions are only tracked while a tooltip is assigned. Vector3.Equals compares
        // components exactly, so even a tiny move raises the event.
        if(this.myTooltip != null && !this.lastPosition.Equals(this.transform.position))
        {
            this.lastPosition = this._transform.position;
            if(this.OnPositionChange != null)
            {
                this.OnPositionChange(this, new PositionChangedEventArgs(this.lastPosition));
            }
        }
    }

    public event PositionChangedEvent OnPositionChange;

    public enum InterractionModes
    {
        Release,
        Down
    }
}
