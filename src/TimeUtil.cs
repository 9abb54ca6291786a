using System;

public static class TimeUtil
{
    /// <summary>
    /// Unix time, in seconds when second is true, else in milliseconds.
    /// </summary>
    public static long GetTimeStamp(bool second)
    {
        DateTimeOffset now = DateTimeOffset.UtcNow;
        return second ? now.ToUnixTimeSeconds() : now.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// "mm:ss", e.g. 150 gives "02:30".
    /// </summary>
    public static string GetSecondStrings(long seconds)
    {
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
