using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle rate button based on platform.
/// </summary>
public class UIRateButton : MonoBehaviour {

	/// <summary>
	/// URL to rate the game on iOS store.
	/// </summary>
	public string iOSStoreUrl = string.Empty;

	/// <summary>
	/// URL to rate the game on Google Play store.
	/// </summary>
	public string GooglePlayStoreUrl = string.Empty;

	/// <summary>
	/// URL to rate the game on Amazon store.
	/// </summary>
	public string AmazonStoreUrl = string.Empty;

	/// <summary>
	/// URL to rate the game on Steam store.
	/// </summary>
	public string SteamStoreUrl = string.Empty;

	/// <summary>
	/// The button shows only when a store applies: iOS, a desktop build launched with -steam, or
	/// Android installed by the Amazon or Google Play installer.
	/// </summary>
	void OnEnable() {
		var url = (string)null;
		if (Game.platform == RuntimePlatform.IPhonePlayer)
			url = iOSStoreUrl;

		else if (Game.platform == RuntimePlatform.WindowsPlayer || Game.platform == RuntimePlatform.OSXPlayer || Game.platform == RuntimePlatform.LinuxPlayer) {
			if (CmdLineParser.HasArgument("-steam"))
				url = SteamStoreUrl;
		}

		else if (Game.platform == RuntimePlatform.Android) {
			if (Application.installerName == "com.amazon.venezia")
				url = AmazonStoreUrl;
			else if (Application.installerName == "com.android.vending")
				url = GooglePlayStoreUrl;
		}
		
		var button = GetComponent<OpenUrlButtonHandler>();
		button.url = url;
		
		// Only a null url hides the text and button; an empty store field still shows them.
		GetComponent<Text>().enabled = (url != null);
		GetComponent<Button>().enabled = (url != null);
	}
}
