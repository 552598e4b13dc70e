/*
 * Editor-only hotkeys: T starts manual frame stepping, Escape stops it, Space ends the current
 * SubSceneState, and holding F fast-forwards ticks at five times speed.
 */
using UnityEngine;

public class DebugInput : MonoBehaviour {
    void Start () {
    }

    void Update () {
        if(Application.isEditor)
        {
            // Further T presses step single ticks inside FrameTickLoop.
            if(Input.GetKeyDown(KeyCode.T) && !FrameTickManager.manualFrameAdvance)
            {
                FrameTickManager.manualFrameAdvance = true;
            }
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                FrameTickManager.manualFrameAdvance = false;
            }

            if(Input.GetKeyDown(KeyCode.Space))
            {
                FindObjectOfType<SubSceneState>().End();
            }

            FrameTickManager.fastForward = Input.GetKey(KeyCode.F);

            if (Input.GetKeyDown(KeyCode.F))
                Time.timeScale = 5f;

            if (Input.GetKeyUp(KeyCode.F))
                Time.timeScale = 1f;
        }
    }
}
