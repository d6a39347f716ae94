/*
 * Keeps the last awakened instance in a static property and, when the current language is
 * Traditional Chinese, puts the assigned font on a given Text if both are set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 中国語(繁体字)のときに専用フォントへ差し替える
/// </summary>
public class FontManager : MonoBehaviour
{
	public static FontManager Incetanse { get; private set; }

	[SerializeField]
	private Font chineseFont;

	void Awake()
	{
		Incetanse = this;
	}

	void OnDestroy()
	{
		// Clears the property only if no newer instance has taken it over.
		if(Incetanse == this)
		{
			Incetanse = null;
		}
	}

	public void ChinieseSet(ref Text text)
	{
		if(text != null && chineseFont != null && Language.NowLanguage == Language.Type.ChineseTraditional)
		{
			text.font = chineseFont;
		}
	}
}
