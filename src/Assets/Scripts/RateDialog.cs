/// <summary>
/// レビュー依頼ダイアログの文言(サーバーのGeneralで設定される)
/// </summary>
public static class RateDialog {
	/// <summary>
	/// Each string is null until assigned; the JP and US fields hold the same three texts as
	/// separate sets.
	/// </summary>
	public static string TitleStringJP, MessageStringJP, RateButtonStringJP;
	public static string TitleStringUS, MessageStringUS, RateButtonStringUS;

	//タイトル画面用
	public static string TitleTitleStringJP, TitleMessageStringJP, TitleRateButtonStringJP;
	public static string TitleTitleStringUS, TitleMessageStringUS, TitleRateButtonStringUS;
}
