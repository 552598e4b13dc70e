/*
 * Writes smallScreenFontSize into the Text on this object on enable and every frame, in the editor
 * too, whatever the screen size.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AutoTextScale : MonoBehaviour
{
	Text text;

	public int smallScreenFontSize = 50;

	void Start ()
	{
		
	}

	void OnEnable ()
	{
		Update ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The Text is fetched lazily because OnEnable calls Update before any other setup.
		if (!text)
			text = GetComponent<Text>();
		
		text.fontSize = smallScreenFontSize;
	}
}
