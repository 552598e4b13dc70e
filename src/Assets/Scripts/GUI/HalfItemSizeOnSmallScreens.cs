/*
 * Each frame, switches a RectTransform size and/or a Text font size between a small-screen value
 * and a normal value. It also runs in the editor, so the layout updates there too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class HalfItemSizeOnSmallScreens : MonoBehaviour
{
    public bool useForSize;
    public Vector2 smallScreenSize;
    public Vector2 normalScreenSize;

    public bool useForText;
    public float smallTextSize;
    public float normalTextSize;

    Text t;

	void Update()
    {
        if (useForSize)
            (transform as RectTransform).sizeDelta = ScreenManager.IsSmallScreen ? smallScreenSize : normalScreenSize;
        if (useForText)
        {
            // The Text is looked up lazily the first time it is needed, so objects that use only
            // the size option need no Text.
            if (!t)
                t = GetComponent<Text>();
            // A fractional size is rounded, for example 13.5 becomes 14.
            t.fontSize = Mathf.RoundToInt(ScreenManager.IsSmallScreen ? smallTextSize : normalTextSize);
        }
    }
}
