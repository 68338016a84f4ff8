using System;

/// <summary>
/// Conversions between Unix time in seconds (as the service and the stored plans use it),
/// DateTime and display texts.
/// </summary>
public static class TimeConverter
{
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long PhpNowTimestamp()
    {
        return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// The UTC moment of a Unix time.
    /// </summary>
    public static DateTime GetDateTime(long timestamp)
    {
        return UnixEpoch.AddSeconds(timestamp);
    }

    /// <summary>
    /// A duration in seconds in words, as Common.FormatTimeSpan writes it.
    /// </summary>
    public static string ToHMS(string seconds)
    {
        return Common.FormatTimeSpan(TimeSpan.FromSeconds(Convert.ToInt32(seconds)));
    }

    /// <summary>
    /// A duration in seconds as hours:minutes:seconds, for example 5400 gives "01:30:00".
    /// </summary>
    public static string ToCountDownHMS(int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// Today at the time of day that is the given number of seconds past midnight, for a time
    /// picker whose TimeOfDay is read back as the duration.
    /// </summary>
    public static DateTime SecondsToDateTime(int seconds)
    {
        return DateTime.Today.AddSeconds(seconds);
    }
}
