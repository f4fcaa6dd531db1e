/*
 * Serializable set of per-language strings, edited as multi-line text areas. The Text property
 * returns the string for GameLanguageManager.CurrentLanguage, and the applier components read it
 * again on language changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MultiLanguageText
{
    #region  多语言文本

    [TextArea]
    public string 中文;
    [TextArea]
    public string English;
    [TextArea]
    public string 葡语;
    [TextArea]
    public string 西语;
    [TextArea]
    public string 法语;
    [TextArea]
    public string 日语;
    [TextArea]
    public string 韩语;
    [TextArea]
    public string 德语;

    #endregion
    /// <summary>
    /// Evaluated on each read rather than cached, so the same instance yields the new string after
    /// a switch. A blank field for the current language is returned as it is, with no fallback.
    /// </summary>
    public string Text
    {
        get
        {
            switch (GameLanguageManager.CurrentLanguage)
            {
                case GameLanguageManager.SupportedLanguage.Chinese:
                    return 中文;
                case GameLanguageManager.SupportedLanguage.English:
                    return English;
                case GameLanguageManager.SupportedLanguage.Portuguese:
                    return 葡语;
                case GameLanguageManager.SupportedLanguage.Spanish:
                    return 西语;
                case GameLanguageManager.SupportedLanguage.French:
                    return 法语;
                case GameLanguageManager.SupportedLanguage.Japanese:
                    return 日语;
                case GameLanguageManager.SupportedLanguage.Korean:
                    return 韩语;
                case GameLanguageManager.SupportedLanguage.German:
                    return 德语;
                // Any language not listed above falls back to the English field.
                default:
                    return English;
            }

        }
    }

}
