/*
 * Registers this object's Text, or an assigned one, with Localization under key each time it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizationUGUI : MonoBehaviour
{
	public Text		text;
	public string	key;

	void OnEnable()
	{
		if(text == null)
		{
			text = GetComponent<Text>();
		}

		Localization.SetLocalizationText(key, ref text);
    }
}
