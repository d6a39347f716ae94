/*
 * Runs the settings dialog. Each toggle flips a value in SaveData, applies it, and redraws the
 * matching buttons or label. Awake draws every control from the saved values. BGM, sound effect
 * and notification settings show one button per state, while language and quality show a text
 * label. Quality changes go through the scene's GameController when one is assigned, and straight
 * to QualityManager otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


/// <summary>
/// 設定ダイアログ
/// </summary>
public class SettingDialog : MonoBehaviour
{

    /// <summary>リストの先頭がTrue　リストの二番目がなることでFalse</summary>
    [SerializeField]
    private List<GameObject> bgmButtonList;

    [SerializeField]
    private List<GameObject> seButtonList;

    [SerializeField]
    private List<GameObject> notificationButtonList;

    [SerializeField]
    private Text languageButtonText;

    [SerializeField]
    private Text qualityText;

    [SerializeField]
    private GameController gameController;

    private void Awake()
    {
        BgmInitialize();
        SeInitialize();
        QualityInitialize();

        NotificationInitialize();

        LanguageInitialize();
    }

    private void BgmInitialize()
    {
        // An empty or unassigned list leaves the buttons as they are. Otherwise only the entry
        // whose index equals the saved value is active, so with ConfigBGM 0 the first button shows
        // and the second is hidden.
        if (bgmButtonList == null || bgmButtonList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < bgmButtonList.Count; i++)
        {
            if (i == SaveData.ConfigBGM)
            {
                bgmButtonList[i].gameObject.SetActive(true);
            }
            else
            {
                bgmButtonList[i].gameObject.SetActive(false);
            }
        }
    }
    public void BGMChange()
    {
        int configValue = SaveData.ConfigBGM;
        // The toggle turns 0 into 1 and any other value into 0, which keeps the index inside a
        // two-entry list. SoundManager.ConfigSet is called after the save and before the buttons
        // are redrawn.
        configValue = (configValue == 0) ? 1 : 0;
        SaveData.ConfigBGM = configValue;
        SoundManager.ConfigSet();
        BgmInitialize();
    }

    private void SeInitialize()
    {
        if (seButtonList == null || seButtonList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < seButtonList.Count; i++)
        {
            if (i == SaveData.ConfigSE)
            {
                seButtonList[i].gameObject.SetActive(true);
            }
            else
            {
                seButtonList[i].gameObject.SetActive(false);
            }
        }
    }
    public void SEChange()
    {
        int configValue = SaveData.ConfigSE;
        configValue = (configValue == 0) ? 1 : 0;
        SaveData.ConfigSE = configValue;
        SoundManager.ConfigSet();
        SeInitialize();
    }

    private void NotificationInitialize()
    {
        if (notificationButtonList == null || notificationButtonList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < notificationButtonList.Count; i++)
        {
            if (i == SaveData.ConfigNotificatioin)
            {
                notificationButtonList[i].gameObject.SetActive(true);
            }
            else
            {
                notificationButtonList[i].gameObject.SetActive(false);
            }
        }
    }
    public void NotificatioinChange()
    {
        int configValue = SaveData.ConfigNotificatioin;
        // This toggle is only saved and redrawn; no manager call follows it.
        configValue = (configValue == 0) ? 1 : 0;
        SaveData.ConfigNotificatioin = configValue;
        NotificationInitialize();
    }

    private void LanguageInitialize()
    {
        if (languageButtonText == null)
        {
            return;
        }
        // The Japanese label stays as the fallback for any language the switch does not handle.
        string languageString = "日本語";
        switch (Language.NowLanguage)
        {
            case Language.LANGUAGE.Japanese:
                languageString = "日本語";
                break;
            case Language.LANGUAGE.English:
                languageString = "English";
                break;
            default:
                break;
        }
        languageButtonText.text = languageString;
    }
    public void LanguageChange()
    {
        // Language 0 switches to 1 and any other value switches to 0. The new key is saved before
        // Language.SetLanguage is called, and the quality label is redrawn as well because its
        // text comes from Localization.
        int currentLanguage = (int)Language.NowLanguage;
        currentLanguage = (currentLanguage == 0) ? 1 : 0;
        SaveData.LanguageKey = currentLanguage;

        Language.SetLanguage();

        LanguageInitialize();
        QualityInitialize();
    }


    private void QualityInitialize()
    {
        if (qualityText == null)
        {
            return;
        }
        // A quality value outside the three handled cases leaves the label empty.
        string qualityString = string.Empty;
        switch (QualityManager.NowQuality)
        {
            case Quality.High:
                qualityString = Localization.GetText("148");
                break;
            case Quality.Normal:
                qualityString = Localization.GetText("147");

                break;
            case Quality.Low:
                qualityString = Localization.GetText("146");
                break;
            default:
                break;
        }
        qualityText.text = qualityString;
    }
    public void QualityChange()
    {
        // Each press steps quality down by one and wraps from 0 to the last value in the enum. For
        // example, with three names the order is 0, then 2, then 1, then 0.
        int qualityNumber = (int)QualityManager.NowQuality - 1;
        if (qualityNumber < 0)
        {
            qualityNumber = Enum.GetNames(typeof(Quality)).Length - 1;
        }
        QualityManager.NowQuality = (Quality)qualityNumber;

        // When no GameController is assigned, QualityManager.QualityChange is called directly
        // after the new value is set.
        if (gameController != null)
        {
            gameController.QualitySetting(QualityManager.NowQuality, false);
        }
        else
        {
            QualityManager.QualityChange();
        }

        QualityInitialize();
    }
}
