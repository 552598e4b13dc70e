/*
 * Keeps a LocalizedText showing its key in the current language by setting that language
 * explicitly. It updates on start and on every language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrentLanguageText : MonoBehaviour
{
    LocalizedText localizedText;

    private void Awake()
    {
        localizedText = GetComponent<LocalizedText>();
    }

    private void Start()
    {
        UpdateText();

        Localization.OnLanguageChange += Localization_OnLanguageChange;
    }

    private void OnDestroy()
    {
        Localization.OnLanguageChange -= Localization_OnLanguageChange;
    }

    private void Localization_OnLanguageChange()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        localizedText.language = Localization.currentLanguage;
    }
}
