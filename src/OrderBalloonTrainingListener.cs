/// <summary>
/// Training listener of the first customer's order balloon (keys "point_delivery_first" and
/// "point_delivery_second"): while its arrow shows, every button is locked, and the customer's tap
/// finishes the step.
/// </summary>
public class OrderBalloonTrainingListener : TrainingFocusListener
{
    public override void ShowArrow()
    {
        GUIUtils.buttonInteractionSetter.DisableAllButtons();
        base.ShowArrow();
    }
}
