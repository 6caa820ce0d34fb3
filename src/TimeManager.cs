using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Beats the game's second: raises SecondPulse once per second of game time for the count-downs
/// (products, the event-log flush, the daily reward text), and prices remaining time in gems.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private static TimeManager _instance;

    /// <summary>
    /// Raised every second with the current Unix time (TimeManagerCore.UtcNowTimestamp) and an
    /// offset of 0: the clock is the device's, no server offset is kept.
    /// </summary>
    public event Events.TimeChangeHandler SecondPulse;

    /// <summary>
    /// The manager of the running game, which the start adds to its kept object.
    /// </summary>
    public static TimeManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<TimeManager>();
            return _instance;
        }
    }

    private void OnEnable()
    {
        InvokeRepeating("Pulse", 1f, 1f);
    }

    private void OnDisable()
    {
        CancelInvoke("Pulse");
    }

    private void Pulse()
    {
        if (SecondPulse == null)
            return;
        Events.TimeChangeEventArgs args = new Events.TimeChangeEventArgs(TimeManagerCore.UtcNowTimestamp, 0);
        // Each listener is called on its own, so one that throws does not starve the others of
        // their second.
        foreach (Events.TimeChangeHandler handler in SecondPulse.GetInvocationList())
        {
            try
            {
                handler(this, args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// The gem price of a wait, from the rules script's time_to_gems(t). With wholeTime the whole
    /// totalTime is priced; otherwise the remainingTime, never more than totalTime. A wait that is
    /// over (zero or negative) costs what the script says for it, 0 in the shipped rules.
    /// </summary>
    public int CalculateTimeToGem(int totalTime, int remainingTime, bool wholeTime)
    {
        int seconds = wholeTime ? totalTime : Math.Min(remainingTime, totalTime);
        return ScriptEngine.instance.EvaluateFormula("time_to_gems", new KeyValuePair<string, Variant>("t", new Variant(seconds))).AsInt;
    }
}
