/*
 * Serializable record of a player's online profile and match stats. It is filled either field by
 * field through the constructor or from local save data through UserInit.
 */
using UnityEngine;
using JALNEDOR;
using CF.Json;

using Object = UnityEngine.Object;

using Random = UnityEngine.Random;

[System.Serializable]
public class OnlineDto
{
	/// <summary>
	/// データベースのID。user_profileのidとも連動させる（変わることはない）
	/// 原則サーバーのみ
	/// </summary>
	public int id;

	/// <summary>
	/// アンインストールで変更されてしまう固有ID
	/// </summary>
	public string generate_id;

	/// <summary>
	/// ユーザーの名前。自由に変えられる
	/// </summary>
	public string name;

	/// <summary>
	/// 国
	/// </summary>
	public string language;

	/// <summary>
	/// アプリケーションのバージョン
	/// </summary>
	public string app_ver;

	/// <summary>
	/// トロフィーの数
	/// </summary>
	public int rate;

	/// <summary>
	/// 試合数
	/// </summary>
	public int count_all;

	/// <summary>
	/// 勝利数
	/// </summary>
	public int count_win;

	/// <summary>
	/// 連続勝利数
	/// </summary>
	public int win_consective;

	public OnlineDto()
	{

	}

	public OnlineDto (int id, string generate_id, string name, string language, string app_ver, int rank, int rate, int count_all, int count_win, int win_consective)
	{
		this.id = id;
		this.generate_id = generate_id;
		this.name = name;
		this.language = language;
		this.app_ver = app_ver;
		this.rate = rate;
		this.count_all = count_all;
		this.count_win = count_win;
		this.win_consective = win_consective;
	}

	/// <summary>
	/// Overwrites the name, rate, match counts, language and version with local values. It leaves
	/// id and generate_id unchanged, so these keep whatever was set earlier.
	/// </summary>
	public void UserInit()
	{
		name = SaveData.UserName;
		rate = SaveData.AllRate;
		count_all = SaveData.OnlineCountAll;
		count_win = SaveData.OnlineCountWin;
		win_consective = SaveData.OnlineWinConsective;
		// Stores the enum name of the device language as text, such as "Japanese" or "English".
		language = Application.systemLanguage.ToString();
		// Application.version is the app version string set in the player settings.
		app_ver = Application.version;
	}
}
