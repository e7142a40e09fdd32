using System;
using System.Diagnostics;

/// <summary>
/// The game's clock in UTC seconds, set once at start (Setup) and then run on from there, and a stopwatch
/// for the time spent on a screen.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
    long startSeconds;

    readonly Stopwatch sinceStart = new Stopwatch();

    DateTime countStart = DateTime.UtcNow;

    /// <summary>
    /// True once the clock was set.
    /// </summary>
    public bool HadInitTime { get; private set; }

    /// <summary>
    /// Now, in seconds since 1970 UTC; the machine's clock until the time is set.
    /// </summary>
    public long TimeSecondsUTC
    {
        get
        {
            if (!HadInitTime)
            {
                return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            return startSeconds + (long)sinceStart.Elapsed.TotalSeconds;
        }
    }

    public void Setup(DateTime utcNow)
    {
        startSeconds = new DateTimeOffset(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc)).ToUnixTimeSeconds();
        sinceStart.Restart();
        HadInitTime = true;
    }

    /// <summary>
    /// Sets the clock and tells the callback whether it could. There is no time server here: the
    /// machine's UTC clock is the time.
    /// </summary>
    public void UpdateCurrentTime(Action<bool> callback)
    {
        Setup(DateTime.UtcNow);
        if (callback != null)
        {
            callback(true);
        }
    }

    public void SetTimeCountCurrent()
    {
        countStart = DateTime.UtcNow;
    }

    /// <summary>
    /// Whole seconds since SetTimeCountCurrent.
    /// </summary>
    public long GetTimeCoutSeconds()
    {
        return (long)(DateTime.UtcNow - countStart).TotalSeconds;
    }

    /// <summary>
    /// A duration as hours:minutes:seconds, e.g. 3725 gives "01:02:05".
    /// </summary>
    public string GetTimeFormatToHHMMSS(long seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// A duration with the given unit names, e.g. 93784 with "d","h","m","s" gives "1d 02h 03m 04s".
    /// </summary>
    public string GetTimeFormatToDDHHMMSS(long seconds, string day, string hour, string minutes, string second)
    {
        return string.Format("{0}{1} {2:00}{3} {4:00}{5} {6:00}{7}", seconds / 86400, day, seconds / 3600 % 24, hour,
            seconds / 60 % 60, minutes, seconds % 60, second);
    }

    /// <summary>
    /// The date of a time in seconds since 1970 UTC, e.g. "2024/03/01".
    /// </summary>
    public string GetTimeFormatToYYYYMMdd(long seconds)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
    }
}
