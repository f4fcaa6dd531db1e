/*
 * Picks the display language from the device's system language on first access and caches it. It
 * also offers a subject for language-change notifications.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GameLanguageManager
{
    public enum SupportedLanguage
    {
        Chinese,
        English,
        Portuguese,
        Spanish,
        French,
        Japanese,
        Korean,
        German
    }

    private static SupportedLanguage? currentLanguage;
    public static SupportedLanguage CurrentLanguage
    {
        get
        {
            // Resolved once and cached; every Chinese system-language variant maps to Chinese.
            if (!currentLanguage.HasValue)
            {
                if (Application.systemLanguage == SystemLanguage.Chinese || 
                    Application.systemLanguage == SystemLanguage.ChineseSimplified || 
                    Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    currentLanguage = SupportedLanguage.Chinese;
                }
                else
                {
                    // Any other system language gets English, as MultiLanguageText falls back to.
                    currentLanguage = SupportedLanguage.English;
                }
            }
            return currentLanguage.Value;
        }
    }

    /// <summary>
    /// Emits Unit with no payload, so listeners must re-read CurrentLanguage themselves.
    /// </summary>
    public static Subject<Unit> OnLanguageChange = new Subject<Unit>();
}
