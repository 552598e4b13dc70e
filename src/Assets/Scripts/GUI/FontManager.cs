/*
 * Chooses a font and scale per language: GetFont and GetFontScale search languageOverrides for an
 * entry listing the language and fall back to defaultFont and a scale of 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class FontManager : MonoBehaviour
{
    public Font defaultFont;
    public List<LanguageFontOverride> languageOverrides;

    private void Start()
    {
    }

    public Font GetFont(string language)
    {
        var fontOverride = GetFontOverride(language);
        if (fontOverride != null)
            return fontOverride.font;
        return defaultFont;
    }

    public float GetFontScale(string language)
    {
        var fontOverride = GetFontOverride(language);
        if (fontOverride != null)
            return fontOverride.fontScale;
        return 1f;
    }

    private LanguageFontOverride GetFontOverride (string language)
    {
        // The first override listing the language wins, so a language in several entries uses the
        // earliest; matching is an exact string comparison.
        for (int i = 0; i < languageOverrides.Count; i++)
        {
            for (int j = 0; j < languageOverrides[i].languages.Count; j++)
            {
                if (languageOverrides[i].languages[j] == language)
                    return languageOverrides[i];
            }
        }

        return null;
    }

    /// <summary>
    /// One override can cover several languages; fontScale defaults to 1.
    /// </summary>
    [System.Serializable]
    public class LanguageFontOverride
    {
        public Font font;
        public List<string> languages = new List<string>();
        public float fontScale = 1.0f;
    }
}
