/*
 * Shows the time left in the coop manager's current state as a countdown in timeText. The
 * countdown stops when it runs out or when the object is disabled.
 */
using System;
public class CoopBaseView : NorletraObject
{
    public CoopBaseView()
    {

    }
    public TextLocalization timeText;
    public virtual void SetData()
    {
        SetCounter();
    }
    private void OnDisable()
    {
        StopCountdown();
    }
    protected void SetCounter()
    {
        StartCountdown(_coopManager.GetRemainingTimeOfState(), new Action<int, int, int>(this.CountdownWaitingCallback), true, 0);
    }
    private void CountdownWaitingCallback(int remainingTime, int arg2, int totalTime)
    {

        // At zero or below, the method returns before updating the text, so the last value shown
        // stays on screen.
        if (remainingTime <= 0)
        {
            StopCountdown();
            return;
        }

        timeText.SetText(false, Toolbox.ConvertToTimeFormat(remainingTime));

    }
}
