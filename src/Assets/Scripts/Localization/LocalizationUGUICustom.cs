/*
 * Works like LocalizationUGUI but with an integer key, converted to its decimal string, and
 * applies the font manager's ChinieseSet afterwards when a FontManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizationUGUICustom : MonoBehaviour
{
	public Text		text;
	public int	key;

	void OnEnable()
	{
		if(text == null)
		{
			text = GetComponent<Text>();
		}

		Localization.SetLocalizationText(key.ToString(), ref text);

        //フォント設定
        if (FontManager.Incetanse != null)
        {
            FontManager.Incetanse.ChinieseSet(ref text);
        }

    }
}
