/*
 * Picks the mouse cursor each frame from PointerManager's state, with a second texture set used
 * when the main camera is inverted. Pointing wins over grabbing, grabbing over preparing a grab,
 * and the default cursor covers the rest. Without mouse input, or in a windowed web player, null
 * is passed to restore the system cursor.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public Texture2D cursorPoint;
    public Texture2D cursorDefault;
    public Texture2D cursorPrepareGrab;
    public Texture2D cursorGrab;

    public Texture2D cursorPointInvert;
    public Texture2D cursorDefaultInvert;
    public Texture2D cursorPrepareGrabInvert;
    public Texture2D cursorGrabInvert;
    private Texture2D cursor;

    private bool supportsCursor
    {
        // False only for a web player that is not fullscreen.
        get { return !Application.isWebPlayer || Screen.fullScreen; }
    }

    public Vector2 hotspot = new Vector2(0, 0);
    public CursorMode cursorMode = CursorMode.Auto;

    private void Update()
    {
        if (!Game.useMouseInput || !supportsCursor)
        {
            SetCursor(null);
            return;
        }

        // false when no main camera is set.
        bool isInverted = GameScene.mainCamera && GameScene.mainCamera.isInverted;

        Texture2D newCursor;
        if (PointerManager.IsPointing(Input.mousePosition))
        {
            newCursor = isInverted ? cursorPointInvert : cursorPoint;
        }
        else if (PointerManager.IsGrabbing())
        {
            newCursor = isInverted ? cursorGrabInvert : cursorGrab;
        }
        else if (PointerManager.IsPreparingGrab())
        {
            newCursor = isInverted ? cursorPrepareGrabInvert : cursorPrepareGrab;
        }
        else
        {
            newCursor = isInverted ? cursorDefaultInvert : cursorDefault;
        }
        SetCursor (newCursor);

    }

    private void SetCursor(Texture2D newCursor)
    {
        // Cursor.SetCursor is called only when the texture changes, not every frame.
        if (newCursor == cursor)
            return;

        cursor = newCursor;

        // On the Windows player cursorMode is forced to software, overwriting the inspector value
        // from then on.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            cursorMode = CursorMode.ForceSoftware;
        
        Cursor.SetCursor(cursor, hotspot, cursorMode);
    }
}
