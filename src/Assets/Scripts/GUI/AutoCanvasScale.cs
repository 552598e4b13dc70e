/*
 * Sets the Canvas scale factor every frame, in the editor too, from the pixel height of its
 * camera, or of the screen when it has none.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoCanvasScale : MonoBehaviour
{
    private Canvas canvas;

    void Awake()
    {
          
        canvas = GetComponent<Canvas>();

    }

    void LateUpdate ()
    {
        float height = canvas.worldCamera ? canvas.worldCamera.pixelHeight : Screen.height;
        // Example: a 1536-pixel-high view on a small screen gives 1536/768 = 2 times
        // smallScreenScale; on a big screen, 1280 gives 1280/640 = 2 times bigScreenScale.
        if (ScreenManager.IsSmallScreen)
        {

            canvas.scaleFactor = height/768.0f*ScreenManager.smallScreenScale;
        }
        else
        {
            canvas.scaleFactor = height/640.0f*ScreenManager.bigScreenScale;

        }
    }


}
