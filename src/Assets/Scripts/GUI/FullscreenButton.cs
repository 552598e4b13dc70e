/*
 * Shows an enter-fullscreen or exit-fullscreen button based on the current screen mode and
 * platform, rechecked every frame, and provides SetFullscreen for those buttons to call.
 */
using UnityEngine;

public class FullscreenButton : MonoBehaviour
{
    public GameObject enterFullscreenButton;
    public GameObject exitFullscreenButton;

    public bool useFullscreenEnterButton
    {
        get
        {
            // Enter is offered on web player and standalone builds; exit, below, on WebGL and web
            // player builds.
            return Game.platformIsWebplayer || Game.platformIsStandalone;
        }
    }

    public bool useFullscreenExitButton
    {
        get
        {
            return Game.platform == RuntimePlatform.WebGLPlayer || Game.platformIsWebplayer;
        }
    }

    public void SetFullscreen(bool fullscreen)
    {
        // Fullscreen uses the monitor's current resolution; windowed mode uses a fixed 800 by 500
        // window.
        if (fullscreen)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        }
        else
        {
            Screen.SetResolution(800, 500, false);
        }
    }
    
    private void Update()
    {
        exitFullscreenButton.SetActiveWithCheck(Screen.fullScreen && useFullscreenExitButton);
        enterFullscreenButton.SetActiveWithCheck(!Screen.fullScreen && useFullscreenEnterButton);
    }
}
