/*
 * Animates a localized "loading" label with trailing dots that fill up over time. The count
 * restarts each time the object is enabled. The font follows the current language and is refreshed
 * on language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour 
{
	Text text;
	float enableTime;
	float noLoadingTime;

	private float secondsPerFill = 1f;
	private float dotCount = 3f;

	void Awake()
	{
		text = GetComponent<Text> ();
		text.text = string.Empty;
	}
	
	void OnEnable()
	{
        UpdateFont();
		Localization.OnLanguageChange += Localization_OnLanguageChange;
		enableTime = Time.realtimeSinceStartup;
		// Called right away so the first frame after enabling already shows text.
		Update ();
	}

	void OnDisable()
	{
		Localization.OnLanguageChange -= Localization_OnLanguageChange;
	}

	void Localization_OnLanguageChange ()
	{
        UpdateFont();
    }

    void UpdateFont()
    {
        text.font = Game.fontManager.GetFont(Localization.currentLanguage);
    }

	void Update ()
	{
		text.text = GetCurrentLoadingString ();
	}

	string GetCurrentLoadingString()
	{
		// Seconds since the object was enabled, reduced by noLoadingTime; while the result is
		// negative the label stays empty.
		float currentTime = Time.realtimeSinceStartup - enableTime - noLoadingTime;

		if (currentTime < 0) 
		{
			return string.Empty ;
		} 
		else 
		{
			string b = Localization.Get("menu_loading");
			// The dots are drawn only when the localization has a dot entry.
			if (Localization.Exists("menu_loading_dot")) {
				// The result cycles 0..dotCount over secondsPerFill seconds. With 1 s and 3 dots,
				// t=2.5 gives (2.5*4)%4 = 2.
				int fillTo = Mathf.FloorToInt (currentTime / secondsPerFill * (dotCount + 1) % (dotCount + 1));   // 0 - 4
				for (int i = 0; i < dotCount + 1; i++) {
					// All dots are always written, so the text width stays fixed. From index
					// fillTo on they are inside a transparent color tag. With fillTo 2, two dots
					// show; with fillTo 0, none show.
					if (i == fillTo) {
						b = b + "<color=#ffffff00>";
					}
					b = b + Localization.Get("menu_loading_dot");
				}
				b += "</color>";
			}
			return b;
		}
	}
}
