/*
 * Returns the game to the start screen after a stretch without input when exhibition mode is on.
 * The mode flag is a static cached in a nullable and persisted in PlayerPrefs. Update counts idle
 * time once input has been seen. Past resetTime it sets the start scene id to 0 and switches the
 * GUI state machine to GUIStartGame.
 */
using UnityEngine;

public class ExhibitionMode : MonoBehaviour
{
    /// <summary>
    /// null means not yet read; the first get loads it from PlayerPrefs, defaulting to off.
    /// </summary>
    private static bool? _modeEnabled;
    public static bool modeEnabled
    {
        get
        {
            if (_modeEnabled == null)
                _modeEnabled = PlayerPrefs.GetInt("exhibitionModeEnabled", 0) == 1;

            return _modeEnabled.Value;
        }
        set
        {
            // An unread nullable never equals value, so the first set always writes to
            // PlayerPrefs.
            if (_modeEnabled == value) 
                return;

            _modeEnabled = value;
            PlayerPrefs.SetInt("exhibitionModeEnabled", value ? 1 : 0);
        }
    }

    public float resetTime = 99f;
    private float timeSinceLastInput = 0f;
    private Vector3 lastMousePosition;
    private bool sequenceStarted;

    void Update()
    {
        if (!modeEnabled)
        {
            timeSinceLastInput = 0f;
            sequenceStarted = false;
            return;
        }

        // Holding mouse button 0 or any mouse movement counts as input; idle time accumulates only
        // after the first input of a sequence.
        if (Input.GetMouseButton(0) || (lastMousePosition != Input.mousePosition))
        {
            timeSinceLastInput = 0f;
            if (!sequenceStarted)
            {
                sequenceStarted = true;
            }
        }
        else if (sequenceStarted)
        {
            timeSinceLastInput += Game.realDeltaTime;
        }

        // Example: with resetTime 99, a stretch of over 99 seconds without clicks or movement
        // after some input triggers the reset, and counting then waits for new input.
        if (timeSinceLastInput > resetTime)
        {
            timeSinceLastInput = 0f;
            sequenceStarted = false;
            GUIStartGame.sceneIdToLoad = 0;
            GameGUI.instance.fsm.SetStateByType<GUIStartGame>();
        }

        lastMousePosition = Input.mousePosition;
    }
}
