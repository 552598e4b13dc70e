/*
 * Tests how localized UI follows the current language. Texts, fonts, font sizes, button images and
 * the loading text change when a language toggle is picked, and Localization lookups fall back to
 * English and choose among variant rows. The Localized helper builds a Text with a LocalizedText
 * whose private key fields are set by reflection. StartWithGermanFont starts the test game, sets
 * the language and registers a German font override scaled 1.5 for "De". Each GUI is built while
 * inactive and then activated, so its components start only once every child is in place.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests
{
    /// <summary>
    /// Builds a child Text at font size 20 that localizes the given key. The size is the baseline
    /// that the German override later scales to 30.
    /// </summary>
    static Text Localized(GameObject parent, string name, string key)
    {
        var go = TestGame.Child(parent, name);
        var text = go.AddComponent<Text>();
        text.fontSize = 20;
        var localized = go.AddComponent<LocalizedText>();
        // The flag and the key are private, so reflection is the only way to set them before the
        // object is activated.
        typeof(LocalizedText).GetField("_isLocalized", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(localized, true);
        typeof(LocalizedText).GetField("_text", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(localized, key);
        return text;
    }

    static Font StartWithGermanFont(string language)
    {
        TestGame.Start();
        Localization.currentLanguage = language;
        var german = new Font("german");
        Game.fontManager.defaultFont = new Font("default");
        // Any localized text shown in "De" gets the German font, and its size is multiplied by
        // 1.5. For example, 20 becomes 30.
        Game.fontManager.languageOverrides.Add(new FontManager.LanguageFontOverride { font = german, languages = { "De" }, fontScale = 1.5f });
        return german;
    }

    [Fact]
    public void Job08_TheLanguageTogglesSwitchTextsFontsAndImages()
    {
        var german = StartWithGermanFont("En");
        var ui = new GameObject("GUI");
        // Awake and OnEnable do not run on an inactive object, so the toggles, labels and images
        // are all wired up before any component reads them.
        ui.SetActive(false);
        var group = ui.AddComponent<ToggleGroup>();
        var toggles = new Dictionary<string, Toggle>();
        var labels = new Dictionary<string, Text>();
        foreach (var language in new[] { "En", "De" })
        {
            var button = TestGame.Child(ui, language);
            toggles[language] = button.AddComponent<Toggle>();
            toggles[language].group = group;
            button.AddComponent<UILanguageButton>();
            // Both labels use "language_name". Each button's label resolves it in that button's
            // own language, so the labels show "English" and "Deutsch" whichever language is
            // current.
            labels[language] = Localized(button, "Label", "language_name");
        }
        var quit = Localized(ui, "Quit", "menu_popup_quit?");
        var current = Localized(ui, "Current", "language_name");
        current.gameObject.AddComponent<UICurrentLanguageText>();
        var loading = TestGame.Child(ui, "Loading").AddComponent<Text>();
        loading.gameObject.AddComponent<LoadingText>();
        var english = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        var deutsch = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        var imageButton = TestGame.Child(ui, "Play");
        imageButton.AddComponent<Button>().image = imageButton.AddComponent<Image>();
        imageButton.GetComponent<Image>().sprite = english;
        imageButton.AddComponent<LocalizedImage>().overrideImageSets.Add(new LocalizedImage.ImageSet { language = "De", spriteNormal = deutsch, spritePressed = deutsch });
        ui.SetActive(true);
        // One frame lets Start and Update run on the newly activated components.
        Host.Step();

        Assert.True(toggles["En"].isOn);
        Assert.Equal("English", labels["En"].text);
        Assert.Equal("Deutsch", labels["De"].text);
        Assert.Same(german, labels["De"].font);
        Assert.Equal("Do you really want to quit the game?", quit.text);
        Assert.Equal("English", current.text);
        Assert.Same(english, imageButton.GetComponent<Image>().sprite);
        // The dots inside the color tag are the hidden part of the loading animation. At this
        // first frame, none of the dots is outside the tag.
        Assert.Equal("Loading<color=#ffffff00>....</color>", loading.text);

        toggles["De"].isOn = true;
        // Picking the German toggle unselects English through the group. The 0.3 s step also moves
        // one loading dot out of the hidden tag.
        Host.Step(0.3f);

        Assert.False(toggles["En"].isOn);
        // The chosen language is saved under "currentLanguage", so it is still set after a
        // restart.
        Assert.Equal("De", PlayerPrefs.GetString("currentLanguage"));
        Assert.Equal("Willst du das Spiel wirklich beenden?", quit.text);
        Assert.Same(german, quit.font);
        // 20 from Localized times the 1.5 override scale gives 30.
        Assert.Equal(30, quit.fontSize);
        Assert.Equal("Deutsch", current.text);
        Assert.Equal("De", current.GetComponent<LocalizedText>().language);
        // The English label keeps its own language and is not retranslated.
        Assert.Equal("English", labels["En"].text);
        Assert.Same(deutsch, imageButton.GetComponent<Image>().sprite);
        // The German image set replaces both the normal sprite and the button's pressed sprite.
        Assert.Same(deutsch, imageButton.GetComponent<Button>().spriteState.pressedSprite);
        Assert.Same(german, loading.font);
        Assert.Equal("Wird geladen.<color=#ffffff00>...</color>", loading.text);
    }

    [Fact]
    public void Localization_KeepsTheLanguageFallsBackToEnglishAndPicksVariations()
    {
        StartWithGermanFont("En");
        // Clearing the cached static language makes the getter read PlayerPrefs again, so the
        // stored "De" wins over the "En" set just before.
        typeof(Localization).GetField("_currentLanguage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        PlayerPrefs.SetString("currentLanguage", "De");
        Assert.Equal("De", Localization.currentLanguage);

        Assert.True(Localization.Exists("menu_loading"));
        // Maps each key to its rows. A row is key, English and German, as the rows added below use
        // it. The finally block removes the added keys so that other tests see the original table.
        var items = (Dictionary<string, List<string[]>>)typeof(Localization).GetField("items", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // The German column is empty, so Get returns the English text.
        items["test_en_only"] = new List<string[]> { new[] { "test_en_only", "Only English", "" } };
        items["test_varied"] = new List<string[]> { new[] { "test_varied", "One", "Eins" }, new[] { "test_varied", "Two", "Zwei" } };
        try
        {
            Assert.Equal("Wird geladen", Localization.Get("menu_loading"));
            Assert.Equal("Only English", Localization.Get("test_en_only"));
            // An unknown key comes back unchanged.
            Assert.Equal("no_such_key", Localization.Get("no_such_key"));
            var ui = new GameObject("GUI");
            ui.SetActive(false);
            var fallback = Localized(ui, "Fallback", "test_en_only");
            ui.SetActive(true);
            Host.Step();
            Assert.Equal("Only English", fallback.text);
            // A text that fell back to English keeps the default font and size 20 rather than the
            // German override, even though "De" is current.
            Assert.Same(Game.fontManager.defaultFont, fallback.font);
            Assert.Equal(20, fallback.fontSize);

            var seen = new HashSet<string>();
            for (int i = 0; i < 20; i++)
            {
                // A given index of 0 or 1 selects that row. An index of -1 lets Get pick a row and
                // write its index back through ref, which the next assert uses to check the text.
                // Twenty random picks are expected to reach both rows.
                int given = i % 2, chosen = -1;
                Assert.Equal(given == 0 ? "Eins" : "Zwei", Localization.Get("test_varied", "De", ref given));
                var text = Localization.Get("test_varied", "De", ref chosen);
                Assert.Equal(items["test_varied"][chosen][2], text);
                seen.Add(text);
            }
            Assert.Equal(2, seen.Count);
        }
        finally
        {
            items.Remove("test_en_only");
            items.Remove("test_varied");
        }
    }
}
