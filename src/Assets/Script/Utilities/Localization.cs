/*
 * Looks up game text by key and language from a CSV table that is loaded on the first lookup and
 * then kept. When a key has several rows, Get picks one at random. It returns the key itself when
 * the key is unknown, and it falls back to English when the current language has no text in the
 * key's first row. The current language is read from PlayerPrefs on first access; setting a new
 * value saves it and raises OnLanguageChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum Language { En, De }

// The game's texts, read once from Resources/Localization (CSV "key,En,De"; several rows of one key are its variations).
public static class Localization
{
    public static event Action OnLanguageChange;

    private static string _currentLanguage;
    public static string currentLanguage
    {
        get
        {
            if (_currentLanguage == null)
                _currentLanguage = PlayerPrefs.GetString("currentLanguage", Language.En.ToString());

            return _currentLanguage;
        }
        set
        {
            // This compares against the getter, so the saved value is loaded before the
            // comparison. Assigning the language that is already active saves nothing and raises
            // no event.
            if (currentLanguage == value)
                return;

            _currentLanguage = value;
            PlayerPrefs.SetString("currentLanguage", value);
            if (OnLanguageChange != null)
                OnLanguageChange();
        }
    }

    private static string[] languages;
    private static Dictionary<string, List<string[]>> items;

    private static void Load()
    {
        if (items != null)
            return;

        items = new Dictionary<string, List<string[]>>();
        string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
        // The header row fixes the column order. Column 0 holds the key, which is why GetText only
        // accepts a column index above zero.
        languages = lines[0].TrimEnd('\r').Split(',');
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length == 0)
                continue;

            string[] row = line.Split(',');
            // Rows that share a first field are appended in file order, and each becomes one
            // variation of that key.
            if (!items.ContainsKey(row[0]))
                items[row[0]] = new List<string[]>();
            items[row[0]].Add(row);
        }
    }

    private static string GetText(string[] row, string language)
    {
        int column = Array.IndexOf(languages, language);
        // With the header "key,En,De", the language "De" maps to column 2. A short row "hi,Hello"
        // has length 2, so it yields an empty string. A language missing from the header gives -1
        // and also an empty string.
        return column > 0 && column < row.Length ? row[column] : string.Empty;
    }

    public static bool Exists(string key)
    {
        Load();
        return items.ContainsKey(key);
    }

    public static string Get(string key)
    {
        int variationId = -1;
        return Get(key, GetActualItemLanguage(key, currentLanguage), ref variationId);
    }

    public static string Get(string key, string language, ref int variationId)
    {
        if (!Exists(key))
            return key;

        var variations = items[key];
        // A negative or out-of-range id is replaced by a random valid index. That index is written
        // back through ref so the caller can request the same variation again.
        if (variationId < 0 || variationId >= variations.Count)
            variationId = UnityEngine.Random.Range(0, variations.Count);

        return GetText(variations[variationId], language);
    }

    public static string GetActualItemLanguage(string key, string language)
    {
        // Only the first variation decides whether a language counts as present, even if later
        // rows have text in that column.
        if (Exists(key) && GetText(items[key][0], language).Length > 0)
            return language;

        return Language.En.ToString();
    }
}
