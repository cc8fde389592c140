using System;

/// <summary>
/// Time helpers for saved time stamps.
/// </summary>
public static class TimeUtil
{
    /// <summary>
    /// Formats a time stamp (Unix seconds, as GetTimeStamp makes) with string.Format, passing
    /// {0} year, {1} month, {2} day, {3} hour, {4} minute, in local time. The parts are passed as
    /// zero-padded text (year four digits, the others two), so "{3}:{4}" shows "09:05".
    /// </summary>
    public static string GetTimeFormat(long time, string fmt)
    {
        DateTime t = DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
        return string.Format(fmt,
            t.Year.ToString("D4"),
            t.Month.ToString("D2"),
            t.Day.ToString("D2"),
            t.Hour.ToString("D2"),
            t.Minute.ToString("D2"));
    }

    /// <summary>Current time as Unix seconds, the form GetTimeFormat expects.</summary>
    public static long GetTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
