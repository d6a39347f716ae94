/*
 * Works out the game language once from the saved key and caches it. Keys 0 to 3 map straight onto
 * Type. Any other key falls back to Japanese on a Japanese device and to English otherwise.
 * SetLanguage rereads the key and passes the resulting name to Localization.
 */
using UnityEngine;

/// <summary>
/// 言語設定 (SaveData.LanguageKey : -1 = 端末の言語 , 0 = JP , 1 = EN , 2 = TW , 3 = KR)
/// </summary>
public static class Language
{
	public enum Type
	{
		Japanese,
		English,
		ChineseTraditional,
		Korean,
		/// <summary>
		/// An alias with the same value 0 as Japanese, so it never counts as a fifth language.
		/// </summary>
		Japanje = Japanese,
	}

	public static class LANGUAGE
	{
		public const Type Japanese = Type.Japanese, English = Type.English;
	}

	public static class LanguageType
	{
		public const Type Japanese = Type.Japanese;
	}

	public const Type Japanese = Type.Japanese;

	private static Type? _nowLanguage = null;

	public static Type NowLanguage
	{
		get
		{
			if(_nowLanguage == null)
			{
				_nowLanguage = Load();
			}
			return _nowLanguage.Value;
		}
	}

	/// <summary>
	/// SaveDataの言語を読み直してローカライズに反映
	/// </summary>
	public static void SetLanguage()
	{
		_nowLanguage = Load();
		Localization.Initialize(_nowLanguage.Value.ToString());
	}

	private static Type Load()
	{
		int key = SaveData.LanguageKey;
		if(key >= (int)Type.Japanese && key <= (int)Type.Korean)
		{
			return (Type)key;
		}
		// For example, key -1 on a Korean device gives English, not Korean.
		return Application.systemLanguage == SystemLanguage.Japanese ? Type.Japanese : Type.English;
	}
}
