using System;

/// <summary>
/// The clock the game's timestamps are compared with: the device's UTC time. Finish times,
/// arrival times and chat timestamps are whole Unix seconds, as the server sends them.
/// </summary>
public static class TimeManagerCore
{
    /// <summary>
    /// The current time in UTC.
    /// </summary>
    public static DateTimeOffset UtcNow
    {
        get { return DateTimeOffset.UtcNow; }
    }

    /// <summary>
    /// The current time in whole seconds since 1970-01-01 UTC; the fraction of a second is dropped.
    /// </summary>
    public static int UtcNowTimestamp
    {
        get { return (int)UtcNow.ToUnixTimeSeconds(); }
    }
}
