/*
 * Scales this RectTransform uniformly every frame, in the editor too: smallScreenScale on small
 * screens, 1 otherwise. Example: the default 0.8 gives a local scale of (0.8, 0.8, 0.8) on a small
 * screen.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoRectScale : MonoBehaviour
{
	public float smallScreenScale = 0.8f;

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
		RectTransform rt = transform as RectTransform;

		rt.localScale = Vector3.one*(ScreenManager.IsSmallScreen ? smallScreenScale	: 1f);

		
	}
}
