using I2.Loc;
using UnityEngine;

/// <summary>
/// The language the game shows its texts in: the one the player chose before (kept in the player prefs), else the main language of the
/// localization, picked when the game loads; the player changes it in the settings. Some languages' letters are missing from the
/// TextMeshPro font: for them the text objects show Unity's text meshes instead.
/// </summary>
public static class LanguageManager
{
    private const string k_playerPrefsKey_selectedLanguage = "SelectedLanguage";
    private static readonly string[] k_languageCodesWithoutTextMeshProFont = new string[] { "ru" };

    public static string CurrentLangaugeCode
    {
        get { return LocalizationManager.CurrentLanguageCode; }
    }

    public static void Initialize()
    {
        string language = PlayerPrefs.GetString(k_playerPrefsKey_selectedLanguage, string.Empty);
        if (!LocalizationManager.HasLanguage(language))
        {
            language = LocalizationManager.GetAllLanguages()[0];
        }
        LocalizationManager.CurrentLanguage = language;
    }

    public static void PlayerSelectedNewLanguage(string language)
    {
        if (!LocalizationManager.HasLanguage(language))
        {
            return;
        }
        LocalizationManager.CurrentLanguage = language;
        PlayerPrefs.SetString(k_playerPrefsKey_selectedLanguage, language);
        PlayerPrefs.Save();
    }

    public static bool CurrentLanguageSupportsTextMeshPro()
    {
        return System.Array.IndexOf(k_languageCodesWithoutTextMeshProFont, CurrentLangaugeCode) < 0;
    }
}
