/*
 * Shows one string through either a TextMeshPro object or a set of Unity TextMesh objects, and
 * makes active whichever kind the current language supports. Callers pass either a localization
 * key (SetText_ByLocKey), which is looked up through I2 ScriptLocalization and wrapped with an
 * unlocalized prefix, a suffix and an optional "{#}" substitution, or a literal string (SetText).
 * The key and the wrapping are stored. When a language change is detected, at Awake and, if
 * polling is on, on every 21st Update, the objects are toggled and the stored key is localized
 * again. Every write sets the same string on both kinds of object.
 */
using UnityEngine;

public class Localization_TextObjectToggler : MonoBehaviour 
{
    public TMPro.TextMeshPro m_textMeshPro;
    public TextMesh[] m_unityTextObjs;

    public bool m_pollForLanguageUpdate = false;
    private const int k_pollEveryNUpdates = 20;
    private int m_currentPollStep = 0;
    private const string k_REPLACE_NUMBER_SIGN = "{#}";
    /// <summary>
    /// Starts empty, so the first CheckForLanguageChange runs UpdateForNewLanguage unless the
    /// current language code is itself empty.
    /// </summary>
    private string m_thisObjectsMostRecentLanguageCode = string.Empty;
    private string m_locKey = string.Empty;
    private string m_unlocalizedPrepend = string.Empty;
    private string m_unlocalizedAppend = string.Empty;
    private string m_unlocalizedReplace = string.Empty;

    public bool IsTextMeshProActive {
        get { 
            return m_textMeshPro != null && m_textMeshPro.gameObject.activeSelf;
        }
    }

    public bool IsUnityTextMeshActive {
        get { 
            return m_unityTextObjs != null && m_unityTextObjs.Length > 0 && m_unityTextObjs[0].gameObject.activeSelf;
        }
    }

    void Awake()
    {
        // Awake requires at least one TextMesh and a TextMeshPro. Otherwise it logs an error and
        // disables the GameObject, and the other methods index both without null checks.
        if (m_unityTextObjs.Length == 0)
        {
            GuiManager.ErrorMessage("Localization_TextObjectToggler has no m_unityTextObjs set. This needs at least one Unity Text Mesh.");
            gameObject.SetActive(false);
            return;
        }

        if (m_textMeshPro == null)
        {
            GuiManager.ErrorMessage("Localization_TextObjectToggler has a null m_textMeshPro set. This is required to be set.");
            gameObject.SetActive(false);
            return;
        }

        CheckForLanguageChange();
    }
    public void SetText_ByLocKey(string locKey,string unlocalizedPrepend = "",string unlocalizedAppend = "",string unlocalizedReplace = "")
    {
        // The key is stored before the empty check. An empty or null key therefore clears any
        // earlier key, later language changes leave the text alone, and the earlier wrapping
        // strings are kept.
        m_locKey = locKey;
        if (locKey == string.Empty || locKey == null)
        {
            return;
        }
        m_unlocalizedPrepend = unlocalizedPrepend;
        m_unlocalizedAppend = unlocalizedAppend;
        m_unlocalizedReplace = unlocalizedReplace;
        UpdateStringsBasedOnCurrentLanguage();
    }
    void UpdateStringsBasedOnCurrentLanguage()
    {
        if (m_locKey == string.Empty || m_locKey == null)
        {
            return;
        }
        string newLocalizedString = I2.Loc.ScriptLocalization.Get(m_locKey);
        newLocalizedString = m_unlocalizedPrepend + newLocalizedString + m_unlocalizedAppend;
        // The replacement runs after the prefix and suffix are added, so a "{#}" inside them is
        // replaced too. For example, localized "Gold: {#}" with replace "25" becomes "Gold: 25".
        if (!string.IsNullOrEmpty(m_unlocalizedReplace))
        {
            newLocalizedString = newLocalizedString.Replace(k_REPLACE_NUMBER_SIGN,m_unlocalizedReplace);
        }

        m_textMeshPro.text = newLocalizedString;
        for (int i = 0; i < m_unityTextObjs.Length; i++)
        {
            m_unityTextObjs[i].text = newLocalizedString;
        }
    }
    public void SetText(string text,string unlocalizedPrepend = "",string unlocalizedAppend = "")
    {
        // m_locKey is left unchanged here, so if a key was set earlier, the next language change
        // rebuilds the text from that key.
        m_unlocalizedPrepend = unlocalizedPrepend;
        m_unlocalizedAppend = unlocalizedAppend;
        text = m_unlocalizedPrepend + text + m_unlocalizedAppend;
        m_textMeshPro.text = text;
        for (int i = 0; i < m_unityTextObjs.Length; i++)
        {
            m_unityTextObjs[i].text = text;
        }
    }
    public string GetText()
    {
        // Returns the TextMeshPro text even when that object is inactive. This works because both
        // kinds of object are always given the same string.
        if (m_textMeshPro != null)
        {
            return m_textMeshPro.text;
        }
        if (m_unityTextObjs != null && m_unityTextObjs.Length > 0)
        {
            return m_unityTextObjs[0].text;
        }
        return string.Empty;
    }

    void Update()
    {
        if (!m_pollForLanguageUpdate)
        {
            return;
        }
        // The counter counts from 0 up to 20 and then checks, so a language check happens once
        // every 21 frames while polling is on.
        if (m_currentPollStep < k_pollEveryNUpdates)
        {
            m_currentPollStep++;
            return;
        }
        m_currentPollStep = 0;
        CheckForLanguageChange();
    }
    void CheckForLanguageChange()
    {
        string languageCode = LanguageManager.CurrentLangaugeCode;
        if (languageCode != m_thisObjectsMostRecentLanguageCode)
        {
            // Language code has changed in some way. 
            UpdateForNewLanguage(languageCode);
        }
    }
    void UpdateForNewLanguage(string newLanguage)
    {
        m_thisObjectsMostRecentLanguageCode = newLanguage;
        // Exactly one kind of text object ends up active: the TextMeshPro if the language supports
        // it, and the TextMesh objects otherwise.
        bool languageSupportsTextMeshPro = LanguageManager.CurrentLanguageSupportsTextMeshPro();
        m_textMeshPro.gameObject.SetActive(languageSupportsTextMeshPro);
        for (int i = 0; i < m_unityTextObjs.Length; i++)
        {
            m_unityTextObjs[i].gameObject.SetActive(!languageSupportsTextMeshPro);
        }
        UpdateStringsBasedOnCurrentLanguage();
    }
    public GameObject GetActiveTextGameObject()
    {
        // Returns null when neither kind is active.
        if (IsTextMeshProActive) { return m_textMeshPro.gameObject; }
        if (IsUnityTextMeshActive) { return m_unityTextObjs[0].gameObject; }
        return null;
    }
}
