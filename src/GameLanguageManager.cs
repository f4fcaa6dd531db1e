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
            // Resolved lazily on first read and cached for the session.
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
                    // Both branches pick Chinese, so the system language has no effect here.
                    currentLanguage = SupportedLanguage.Chinese;
                }
            }
            return currentLanguage.Value;
        }
    }

    public static Subject<Unit> OnLanguageChange = new Subject<Unit>();
}
