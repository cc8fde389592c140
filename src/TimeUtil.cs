using System;

/// <summary>
/// Time helpers for saved time stamps.
/// </summary>
public static class TimeUtil
{
    /// <summary>
    /// Formats a saved time stamp with string.Format, passing {0} year, {1} month, {2} day,
    /// {3} hour, {4} minute, in local time. The stamp is Unix seconds (what a record stores,
    /// DateTimeOffset.ToUnixTimeSeconds()); larger values are read as Unix milliseconds (above
    /// 1e11) or DateTime ticks (above 1e16). The parts are passed as zero-padded text (year four
    /// digits, the others two), so "{3}:{4}" shows "09:05" just as "{3:D2}:{4:D2}" would.
    /// </summary>
    public static string GetTimeFormat(long time, string fmt)
    {
        DateTime t = ToLocalTime(time);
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

    private static DateTime ToLocalTime(long time)
    {
        if (time > 10000000000000000L)
            return new DateTime(Math.Min(time, DateTime.MaxValue.Ticks), DateTimeKind.Local);
        if (time > 100000000000L)
            return DateTimeOffset.FromUnixTimeMilliseconds(time).LocalDateTime;
        return DateTimeOffset.FromUnixTimeSeconds(Math.Max(time, 0)).LocalDateTime;
    }
}
