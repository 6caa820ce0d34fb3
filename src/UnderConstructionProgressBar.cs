/*
 * Shows a construction's progress over its building. Init hooks the bar to one building, moves it
 * there and starts a countdown. The countdown's callback ignores its own arguments and works out
 * the progress and time left from the building's start and finish times and the clock. Hide stops
 * the countdown and unhooks the building, so a later Init starts fresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar over a selected building under construction: how much of the work is done and the time
/// left, counted down each second. It hides when the work ends or the building is deselected.
/// </summary>
public class UnderConstructionProgressBar : NorletraObject
{
    public Slider slider;
    public Text remainingTimeText;

    private Building _building;

    public void Init(Building building)
    {
        // Unhooks the building of an earlier Init, so that building's events no longer reach this
        // bar.
        RemoveBuildingListeners();
        _building = building;
        _building.StateChanged += Building_StateChangedHandler;
        _building.Selected += Building_SelectedHandler;

        gameObject.SetActive(true);
        _transform.position = building.transform.position;
        StartCountdown(RemainingTime(), Countdown_Callback, true);
    }

    private int RemainingTime()
    {
        // Clamped at zero, so a finish time already past shows no negative time.
        return Math.Max(0, _building.buildingData.FinishTime - TimeManagerCore.UtcNowTimestamp);
    }

    private void Countdown_Callback(int remaining, int elapsed, int total)
    {
        int duration = _building.buildingData.FinishTime - _building.buildingData.StartTime;
        int left = RemainingTime();
        // For example, with start 100, finish 400 and now 250, left is 150 and the value is 1 -
        // 150/300 = 0.5. A duration of zero or less shows the bar full.
        slider.value = duration > 0 ? 1f - (float)left / duration : 1f;
        remainingTimeText.text = Toolbox.ConvertToTimeFormat(left);
    }

    private void Building_StateChangedHandler(Building sender, BuildingEvent.StateArgs args)
    {
        if (args.newState != Building.State.underConstruction)
            Hide();
    }

    private void Building_SelectedHandler(MapElement sender, BuildingEvent.SelectEventArgs args)
    {
        if (!args.isSelected)
            Hide();
    }

    private void Hide()
    {
        StopCountdown();
        RemoveBuildingListeners();
        gameObject.SetActive(false);
    }

    private void RemoveBuildingListeners()
    {
        if (_building == null)
            return;
        _building.StateChanged -= Building_StateChangedHandler;
        _building.Selected -= Building_SelectedHandler;
        _building = null;
    }
}
