/*
 * Swaps an Image's sprite by language: on enable it registers with Localization so later language
 * changes reach it, then picks the sprite at the current language's index in
 * Localization.Languages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizationImage : MonoBehaviour
{
	public Image					image;
	public int						index;
	public List<Sprite>				imageList = new List<Sprite>();


	void OnEnable()
	{
		if(imageList.Count == 0)
		{
			return;
		}
		Localization.SetLocalizationImage(this);
		ChangeImage();
	}

	public void ChangeImage()
	{
		for(int i = 0, length = Localization.Languages.Length; i < length; i++)
		{
			// If the current language is not listed, the sprite stays as it is.
			if(Localization.Languages[i] == Localization.CurrentLanguage)
			{
				ChangeImage(i);
				break;
			}
		}
	}

	public void ChangeImage(int index)
	{
		if(this != null && image == null)
		{
			image = GetComponent<Image>();
		}

		if(image != null)
		{
			image.sprite = imageList[index];
		}
	}
}
