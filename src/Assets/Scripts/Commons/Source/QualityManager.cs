/*
 * Reads, stores and applies the saved graphics quality level.
 */
using UnityEngine;

/// <summary>
/// 画質
/// </summary>
public enum Quality
{
    Low,
    Normal,
    High,
}

/// <summary>
/// 画質設定 (SaveData.ConfigQualityに保存)
/// </summary>
public static class QualityManager
{
    public static Quality NowQuality
    {
        // Out-of-range saved numbers are clamped, so 5 reads as High and -1 as Low; the setter
        // stores the number without clamping.
        get { return (Quality)Mathf.Clamp(SaveData.ConfigQuality, (int)Quality.Low, (int)Quality.High); }
        set { SaveData.ConfigQuality = (int)value; }
    }

    /// <summary>
    /// 現在の画質を反映
    /// </summary>
    public static void QualityChange()
    {
        QualitySettings.SetQualityLevel((int)NowQuality, true);
    }
}
