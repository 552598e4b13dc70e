/*
 * Drives a UI Text either from a localization key or from plain text, and sets the font, size and
 * text together. Property setters and language-change events all go through UpdateAll. In
 * localized mode the font comes from the item's language, and the variation picked by the
 * localizer is recorded in actualVariationId. The font size is the size captured in Awake, times a
 * per-language scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class LocalizedText : MonoBehaviour
{
    [FormerlySerializedAs("isLocalized")]
    [SerializeField]
    private bool _isLocalized;
    /// <summary>
    /// Unlike text and language, this setter has no equality check, so assigning the same value
    /// still refreshes the text.
    /// </summary>
    public bool isLocalized { get { return _isLocalized; } set { _isLocalized = value; UpdateAll(); } }

    [SerializeField]
    private string _text;
    /// <summary>
    /// A new key clears the recorded variation; an unchanged key returns before anything is
    /// refreshed.
    /// </summary>
    public string text { get { return _text; } set { if (_text == value) return; _actualVariationId = -1; _text = value; UpdateAll(); } }

    [SerializeField]
    private string _language;
    public string language { get { return _language; } set { if (_language == value) return; _actualVariationId = -1; _language = value; UpdateAll(); } }

    [SerializeField]
    private int _selectedVariationId = -1;
    public int selectedVariationId { get { return _selectedVariationId; } set { _selectedVariationId = value; UpdateAll(); } }

    [SerializeField]
    private int _actualVariationId = -1;
    /// <summary>
    /// Written by UpdateAll with the variation the localizer actually returned; the setter does not
    /// refresh the text.
    /// </summary>
    public int actualVariationId { get { return _actualVariationId; } set { _actualVariationId = value; } }
    
    Text textComponent;
    int startSize;

    void Awake()
    {
        textComponent = GetComponent<Text>();
        // In plain mode the text typed into the Text component becomes the stored text.
        if (!isLocalized)
            _text = textComponent.text;
        // The authored size is the base for every later scaling, so scaling never compounds across
        // language changes.
        startSize = textComponent.fontSize;
    }

    void Start()
    {
        UpdateAll();
        
        Localization.OnLanguageChange += Localization_OnLanguageChange;
    }

    void OnDestroy()
    {
        Localization.OnLanguageChange -= Localization_OnLanguageChange;
    }

    void Localization_OnLanguageChange()
    {
        UpdateAll();
    }

    void UpdateAll()
    {
        if (isLocalized)
        {
            // An empty language means the localizer chooses which language this key is actually
            // shown in for the current language.
            string l = string.IsNullOrEmpty(language) ? Localization.GetActualItemLanguage(text, Localization.currentLanguage) : language;
            textComponent.font = Game.fontManager.GetFont(l);

            int v = selectedVariationId;
            // selectedVariationId goes in by ref, and v comes back as the variation used.
            textComponent.text = Localization.Get(text, l, ref v);
            actualVariationId = v;
            // Example: startSize 30 with scale 1.2 gives 36.
            textComponent.fontSize = Mathf.RoundToInt(startSize * Game.fontManager.GetFontScale(l));
        }
        else
        {
            textComponent.font = Game.fontManager.defaultFont;
            textComponent.text = text;
            textComponent.fontSize = startSize;
        }
        // Best-fit text would otherwise grow beyond the size chosen here.
        if (textComponent.resizeTextForBestFit)
            textComponent.resizeTextMaxSize = textComponent.fontSize;
    }
}
