/*
 * Counts consecutive days of use in PlayerPrefs under key plus "_Days" and "_Last", comparing
 * local calendar days written as yyyyMMdd.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 連続ログイン日数の計測 (PlayerPrefsに最終日と日数を保存)
/// </summary>
public class ContinuousMeasurement
{
    private readonly string key;

    public ContinuousMeasurement(int fromDay, int toDay, string key, Action<int> inRangeAction = null)
    {
        this.key = key;
    }

    private int Days
    {
        get { return PlayerPrefs.GetInt(key + "_Days", 0); }
    }

    /// <summary>
    /// 今日の分を計測して連続日数を返す (同じ日は一回だけ数える)
    /// </summary>
    public int Measure()
    {
        string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        string last = PlayerPrefs.GetString(key + "_Last", string.Empty);
        // A second call on the same day returns the stored count without writing anything.
        if (last == today)
        {
            return Days;
        }

        string yesterday = DateTime.Now.AddDays(-1).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        // If the last recorded day was yesterday the count grows, say from 4 to 5; after a gap, or
        // on first use when nothing is stored, it restarts at 1.
        int days = last == yesterday ? Days + 1 : 1;
        PlayerPrefs.SetInt(key + "_Days", days);
        PlayerPrefs.SetString(key + "_Last", today);
        return days;
    }
}
