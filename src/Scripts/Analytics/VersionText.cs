using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Set version number into UI Text component from application.
/// </summary>
public class VersionText : MonoBehaviour {

	// on start set text field
	void Start() {
		// Needs a Text component on this object and writes the version once, at Start.
		GetComponent<Text>().text = string.Format("{0}", Application.version);
	}
}
