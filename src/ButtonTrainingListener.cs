using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Training listener of a UI element: while its arrow shows, every other button is locked, and a
/// click on the element finishes the step.
/// </summary>
public class ButtonTrainingListener : TrainingFocusListener, IPointerClickHandler
{
    public override void ShowArrow()
    {
        GUIUtils.buttonInteractionSetter.DisableButtonsExcept(new List<GameObject> { gameObject });
        base.ShowArrow();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnStepFinished();
    }
}
