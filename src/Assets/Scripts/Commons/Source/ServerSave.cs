/// <summary>
/// サーバー(General)から受け取る設定値 (受け取るまでは初期値)
/// </summary>
public static class ServerSave
{
    /// <summary>
    /// Each field keeps the value written here until something assigns it.
    /// </summary>
    public static int RateDialogUse = 0;
    public static int RateDialogShowCount = 5;
    public static int TitleRateDialogUse = 0;
    public static int TitleRateDialogShowCount = 5;

    /// <summary>
    /// The URL button fields start as 0 and empty strings, so any title or link text comes only
    /// from an assigned value.
    /// </summary>
    public static int ServerUrlButtonUse2 = 0;
    public static string ServerButtonTitleString2 = string.Empty;
    public static string ServerButtonTitleStringEN2 = string.Empty;
    public static string ServerButtonUrlString2 = string.Empty;

    //この回数オンライン対戦するまでインタースティシャルを出さない
    public static int AdInterstitialPlayCount = 3;

    public static int VideoCoinMaxCount = 10;
    /// <summary>
    /// Read as seconds, 1800 is 30 minutes and 14400, on the next line, is 4 hours.
    /// </summary>
    public static int VideoCoinRecoverySecond = 1800;
    public static int FreeBoxRecoverySecond = 14400;

    public static int OnlineMatchingForceEscapeUse = 1;
    public static float OnlineMatchingForceEscapeTime = 60f;
    public static int MatchingNewSystem = 1;
    public static float MatchingTimeOutTime = 30f;
    public static int OnlineMatchingRevUse = 0;
    public static int OnlineMatchingRateSelectDiff = 500;
    public static string OnlineMatchingRateSelectLastUserId = string.Empty;
}
