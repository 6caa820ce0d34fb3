/*
 * Hands out retry delays that grow by a multiplier while requests keep coming, are capped at a
 * maximum, and fall back to the initial delay after a quiet period.
 */
using System;
using Renlato.Extensions;
using UnityEngine;

/// <summary>
/// Each attempt to retry request should be delayed. This class provides easy way to get delayed time.
/// </summary>

public class SteppedDelayProvider
{
    public TimeSpan initialDelay { get; set; } = TimeSpan.FromSeconds(0.5);
    public TimeSpan timeToResetDelay { get; set; } = TimeSpan.FromSeconds(30);
    public TimeSpan maxDelay { get; set; } = TimeSpan.FromSeconds(15);
    public int delayMultiplier { get; set; } = 2;
    
    private TimeSpan currentDelay = TimeSpan.FromSeconds(0.5);
    private DateTime lastTimeDelayRequested = DateTime.MinValue;

    public TimeSpan GetRetryDelay()
    {
        // With defaults and short gaps, successive calls give 0.5, 1, 2, 4, 8, then 15 seconds
        // repeatedly; a gap over 30 s restarts at 0.5. The first call resets because
        // lastTimeDelayRequested starts at DateTime.MinValue.
        if (DateTime.UtcNow - lastTimeDelayRequested > timeToResetDelay)
        {
            currentDelay = initialDelay;
        }
        else
        {
            currentDelay = TimeSpan.FromSeconds(currentDelay.TotalSeconds * delayMultiplier);
        }

        if (currentDelay > maxDelay)
        {
            currentDelay = maxDelay;
        }

        lastTimeDelayRequested = DateTime.UtcNow;
        return currentDelay;
    }
}
