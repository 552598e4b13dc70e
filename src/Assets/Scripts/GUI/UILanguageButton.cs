/*
 * A language toggle that uses the GameObject's name as its language code. Its label shows that
 * language, and switching it on makes that language current.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguageButton : MonoBehaviour
{
	Toggle toggle;

	void Awake () 
	{
		toggle = GetComponent<Toggle> ();
		// Starts switched on only when its name matches the current language.
		if (name == Localization.currentLanguage)
		{
			toggle.isOn = true;
		}
	}

	void Start()
	{
       // Placed language name on child localized text and update it
		GetComponentInChildren<LocalizedText> ().language = name;

		toggle.onValueChanged.AddListener (OnValueChanged);
	}
    
	void OnDestroy()
	{
		toggle.onValueChanged.RemoveListener (OnValueChanged);
	}

	void OnValueChanged(bool value)
    {
        // Only the switch to on counts; toggles turning off, for example in a toggle group, leave
        // the language alone.
        if (!value)
            return;

		Localization.currentLanguage = name;
	}

}
