/*
 * Detects screen size changes by comparing width and height each frame against the last seen
 * values, and raises the static OnResolutionChanged once per change; Awake records the first size,
 * so startup raises nothing. It counts a screen as small when its shorter side is under 4 inches,
 * using 96 dpi when Screen.dpi reports 0; e.g. 1080 px at 400 dpi is 2.7 inches, so the screen is
 * small.
 */
using System;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public const float smallScreenScale = 0.5555f;
    public const float bigScreenScale = 1f;

    public static event Action OnResolutionChanged;

    private int lastWidth;
    private int lastHeight;

    public static float physicalDpi
    {
        get
        {
            return Screen.dpi == 0 ? 96f : Screen.dpi;
        }
    }

    public static bool IsSmallScreen
    {
        get
        {
            return Mathf.Min(Screen.width, Screen.height) / physicalDpi < 4f;
        }
    }

    void Awake()
    {
        lastWidth = Screen.width;
        lastHeight = Screen.height;
    }

    void Update()
    {
        if (Screen.width == lastWidth && Screen.height == lastHeight)
            return;

        lastWidth = Screen.width;
        lastHeight = Screen.height;

        if (OnResolutionChanged != null)
            OnResolutionChanged();
    }
}
