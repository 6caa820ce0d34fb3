/*
 * Shows a tooltip holding one list button per entry in buttonTypes, and hides it when a touch ends
 * outside this trigger. The static listHit flag is set by a pointer up on a trigger and cleared
 * 0.1 s after each touch end. It lets a release on the trigger keep the tooltip open. While the
 * tooltip is shown, clicks in its button list reach ButtonList_OnItemClicked, which unsubscribes
 * itself so it handles at most one click per showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonListTooltipTrigger : BaseListToolTipTrigger {
  public List<ListButtonData.Type> buttonTypes;
  private PointerEventData pointerEventData;
  /// <summary>
  /// Shared by all instances: a pointer up on any trigger stops every trigger's touch end handler
  /// from hiding its tooltip until the reset runs.
  /// </summary>
  public static bool listHit = false;
  private void TouchEndHandler(object sender, InputEvent.TouchEventArgs args) {
    if (!listHit && myTooltip != (BaseTooltip) null) {
      _tooltipManager.HideToolTip();
    }
    // Called by name, so ResetHit must keep this exact name; every touch end schedules its own
    // reset.
    Invoke("ResetHit", .1f);
  }
  private void ResetHit() {
    listHit = false;
  }
  private void OnEnable() {
    _inputManager.Ended += TouchEndHandler;
    _tooltipManager.OnTooltipShow += _tooltipManager_OnTooltipShowHandler;
    _tooltipManager.OnTooltipHide += _tooltipManager_OnTooltipHideHandler;
    SetData();
  }

  private void _tooltipManager_OnTooltipShowHandler(ToolTipManager sender, BaseTooltip args) {
    if (args == myTooltip && myTooltip != (BaseTooltip)null) {
      (myTooltip as ButtonListTooltip).buttonList.OnItemClicked += ButtonList_OnItemClicked;
    }
  }

  private void _tooltipManager_OnTooltipHideHandler(ToolTipManager sender, BaseTooltip args) {
    if (myTooltip != (BaseTooltip)null) {
      (myTooltip as ButtonListTooltip).buttonList.OnItemClicked -= ButtonList_OnItemClicked;
    }
  }

  protected virtual void ButtonList_OnItemClicked(ListUI sender, ListEvent.ListChangeEventArgs args) {
    if (myTooltip == (BaseTooltip)null) {
      return;
    } else {
      (myTooltip as ButtonListTooltip).buttonList.OnItemClicked -= ButtonList_OnItemClicked;
    }
  }

  public override void OnDisable() {
    base.OnDisable();
    if (_inputManager != (InputManager)null) {
      _inputManager.Ended -= TouchEndHandler;
    }
    if (_tooltipManager != (ToolTipManager)null) {
      _tooltipManager.OnTooltipShow -= _tooltipManager_OnTooltipShowHandler;
    }
  }

  public override void OnPointerUp(PointerEventData eventData) {
    base.OnPointerUp(eventData);
    listHit = true;
  }

  public virtual void SetData() {
    List<ListButtonData> listItemsData = new List<ListButtonData>();
    foreach (ListButtonData.Type type in buttonTypes) {
      listItemsData.Add(new ListButtonData(type, true));
    }
    data = listItemsData;
  }
}
