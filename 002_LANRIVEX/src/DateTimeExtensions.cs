/*
 * Converts Unix seconds to and from local DateTime values and measures a time against the game
 * clock in G.gameDateTime.
 */
using System;

/// <summary>
/// Unix時間 (秒) とローカル時刻の変換
/// </summary>
public static class DateTimeExtensions
{
    public static DateTime UnixTimeToDateTime(this uint unixTime)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
    }

    public static DateTime UnixTimeToDateTime(this int unixTime)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
    }

    public static uint DateTimeToUnixTime(this DateTime dateTime)
    {
        // The cast drops the fraction of a second, so 1.9 seconds becomes 1.
        return (uint)GetUnixTimeTotalSeconds(dateTime);
    }

    /// <summary>1970-01-01 00:00 UTC からの経過秒数</summary>
    public static double GetUnixTimeTotalSeconds(this DateTime dateTime)
    {
        // ToUniversalTime treats a value of Unspecified kind as local time and shifts it by the
        // local offset before the epoch is subtracted.
        return (dateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
    }

    /// <summary>ゲーム内の現在時刻からこの時刻までの残り時間</summary>
    public static TimeSpan GetRemainingTime(this DateTime dateTime)
    {
        // Negative once the game clock has passed this time.
        return dateTime - G.gameDateTime.Now;
    }
}
