/*
 * Keeps a single instance of a localization table asset loaded from Resources, holding language
 * names, keys and per-key value lists indexed by language position. Text components register
 * through SetLocalizationText and images through SetLocalizationImage; both are kept in lists so
 * that Initialize(language) can switch the current language and rewrite every registered text and
 * image. GetText looks up one key for the current language. Destroyed components are pruned from
 * the lists as they are met.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Localization : ScriptableObject
{
	private static Localization	_instance		= null;
	private const string LocalizationPath		= "Localization";

	[SerializeField]
	private string[]			_languages;
	[SerializeField]
	private string[]			_keys;
	[SerializeField]
	private List<KeyValue>		_data;
	[SerializeField]
	private char				_split			= '\t';
	[SerializeField]
	private string				_mainLanguage	= "Japanese";

	private List<KeyAndUGUIText>			_keyAndUGUITextList		= new List<KeyAndUGUIText>();
	private List<LocalizationImage>	_lcalizationImageList	= new List<LocalizationImage>();

	private int GetLanguageIndex()
	{
		return GetLanguageIndex(_mainLanguage);
	}

	/// <summary>
	/// Returns the position of a language name in _languages, or 0 when it is not listed, so
	/// unknown languages fall back to the first entry.
	/// </summary>
	public static int GetLanguageIndex(string mainLanguage)
	{
		for(int i = 0, length = Instance._languages.Length; i < length; i++)
		{
			if(Instance._languages[i] == mainLanguage)
			{
				return i;
			}
		}
		return 0;
	}

	public static Localization Instance
	{
		get
		{
			if(_instance == null)
			{
				Localization prefab = Resources.Load<Localization>(LocalizationPath);
				// A copy of the asset is used, so language changes at runtime alter the copy
				// rather than the asset.
				_instance = Instantiate(prefab);
			}
			return _instance;
		}
	}

	public static List<KeyValue> Data
	{
		get {
			return Instance._data;
		}
	}

	public static string CurrentLanguage
	{
		get {
			return Instance._mainLanguage;
		}
	}

	public static string[] Languages
	{
		get {
			return Instance._languages;
		}
	}

	public static string[] Keys
	{
		get {
			return Instance._keys;
		}
	}

	public static bool Initialize(string language)
	{
		return Instance._Initialize(language);
	}

	public bool _Initialize()
	{
		return _Initialize(_mainLanguage);
	}

	public bool _Initialize(string language)
	{
		_mainLanguage = language;

		if(_keyAndUGUITextList == null)
		{
			_keyAndUGUITextList = new List<KeyAndUGUIText>();
		}

		// Entries are removed back to front so RemoveAt does not shift entries still to be
		// visited.
		for(int i = _keyAndUGUITextList.Count - 1; i >= 0; i--)
		{
			if(_keyAndUGUITextList[i] == null)
			{
				_keyAndUGUITextList.RemoveAt(i);
			}
		}

		for(int i = 0, len = _keyAndUGUITextList.Count; i < len; i++)
		{
			_keyAndUGUITextList[i].Set(_data, GetLanguageIndex(), _languages);

            //フォント設定
            if (Application.isPlaying == true && FontManager.Incetanse != null)
            {
                FontManager.Incetanse.ChinieseSet(ref _keyAndUGUITextList[i].text);
            }

        }

        for (int i = 0, len = _lcalizationImageList.Count; i < len; i++)
		{
			_lcalizationImageList[i].ChangeImage();
		}

		return true;
	}
	
	public static void SetLocalizationText(string key, ref Text text)
	{
		Instance._SetLocalizationText(key, ref text);
	}

	public void _SetLocalizationText(string key, ref Text text)
	{
		_SetLocalizationText(key, ref text, _mainLanguage);
	}
	
	public static void SetLocalizationText(string key, ref Text text, string language)
	{
		Instance._SetLocalizationText(key, ref text, language);
	}

	public void _SetLocalizationText(string key, ref Text text, string language)
	{
		if(text == null || string.IsNullOrEmpty(key) || _keyAndUGUITextList == null)
		{
			return;
		}

		// Reuses the entry already bound to this Text and updates its key, or adds a new one, so
		// each Text is listed once.
		KeyAndUGUIText kaut = SetKeyAndUGUIText(key, ref text);
		kaut.Set(_data, GetLanguageIndex(language), _languages);
	}

	public static void SetLocalizationImage(LocalizationImage localizationImage)
	{
		Instance._lcalizationImageList.RemoveAll(image => image == null);
		for(int i = 0; i < Instance._lcalizationImageList.Count; i++)
		{
			if(Instance._lcalizationImageList[i] == localizationImage)
			{
				return;
			}
		}
		Instance._lcalizationImageList.Add(localizationImage);
	}

	private KeyAndUGUIText SetKeyAndUGUIText(string key, ref Text text)
	{
		KeyAndUGUIText ketValue = null;

		for(int i = _keyAndUGUITextList.Count - 1; i >= 0; i--)
		{
			var t = _keyAndUGUITextList[i].text;
			// A destroyed Text is still an Object, and Unity's overloaded == reports it as null; a
			// plain null reference fails the is check. Both count as missing.
			var isMissing = (t is Object) ? (t == null) : true;
			if(isMissing)
			{
				_keyAndUGUITextList.RemoveAt(i);
			}
			else if(_keyAndUGUITextList[i].text == text)
			{
				_keyAndUGUITextList[i].key = key;
				return _keyAndUGUITextList[i];
			}
		}

		if(ketValue == null)
		{
			ketValue = new KeyAndUGUIText(key, text);
			_keyAndUGUITextList.Add(ketValue);
		}

		return ketValue;
	}

	public static string GetText(string key)
	{
		return Instance._GetText(key);
	}

	private string _GetText(string key)
	{
		KeyValue kv = GetKeyValue(key, Instance._data);
		// An unknown key yields an empty string; otherwise the value at the current language's
		// index is returned.
		return kv == null ? string.Empty : kv.values[GetLanguageIndex()];
	}

	/// <summary>
	/// Linear search returning the first entry with a matching key, or null for null data or no
	/// match.
	/// </summary>
	public static KeyValue GetKeyValue(string key, List<KeyValue> data)
	{
		if(data == null)
		{
			return null;
		}

		for(int i = 0, len = data.Count; i < len; i++)
		{
			if(data[i].key == key)
			{
				return data[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Binds one Text to a key; the Set overloads all end in Set(data, language, key) and then
	/// Set(string).
	/// </summary>
	[System.Serializable]
	private class KeyAndUGUIText
	{
		[SerializeField]
		public string	key;
		[SerializeField]
		public Text		text;

		public KeyAndUGUIText(string key, Text text)
		{
			this.key	= key;
			this.text	= text;
		}

		public void Set(List<KeyValue> data, int use, string[] language)
		{
			Set(data, use, key, language);
		}

		public void Set(List<KeyValue> data, int use, string key, string[] language)
		{
			// With no languages configured, the text is left untouched.
			if(language == null || language.Length == 0)
			{
				return;
			}

			Set(data, use, key);
		}

		public void Set(List<KeyValue> data, int language)
		{
			Set(data, language, key);
		}

		public void Set(List<KeyValue> data, int language, string key)
		{
			if(data == null)
			{
				return;
			}

			this.key = key;

			KeyValue kv = GetKeyValue(this.key, data);
			// A missing key or a too-short value list writes an empty string; for example, two
			// values and language index 2 give empty text.
			if(kv == null || kv.values == null || kv.values.Count <= language)
			{
				Set(string.Empty);
			}
			else
			{
				Set(kv.values[language]);
			}
		}

		/// <summary>
		/// Returns false when the Text reference is unset.
		/// </summary>
		public bool Set(string text)
		{
			if(this.text == null)
			{
				return false;
			}
			this.text.text = text;
			return true;
		}
	}

	[System.Serializable]
	public class KeyValue
	{
		[SerializeField]
		public string			key;
		[SerializeField]
		public List<string>	values;

		public KeyValue(string key, List<string> value)
		{
			this.key	= key;
			values		= value;
		}
	}

}
