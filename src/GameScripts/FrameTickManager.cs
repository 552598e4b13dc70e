/*
 * Drives a stepped game clock at fps ticks per second, separate from render frames, and raises
 * OnFrameTick then OnLateFrameTick on each tick. The coroutine paces ticks normally, fires one per
 * frame when fastForward is set, or waits for T in manual mode.
 */
using UnityEngine;
using System.Collections;

public class FrameTickManager : MonoBehaviour 
{
    public static bool manualFrameAdvance;
    public static bool fastForward = false;

    public static event System.Action OnFrameTick;
    public static event System.Action OnLateFrameTick;

    public static float fps = 12f;
    public static float deltaTime { get { return 1f / fps; } }

    public static bool frameLoopEnabled = true;

    /// <summary>
    /// Advances by a fixed deltaTime per tick, not by real time.
    /// </summary>
    public static float time = 0f;

    public static float lastFrameTickTime
    {
        get;
        private set;
    }

    void Start()
    {
        StartCoroutine(FrameTickLoop());
    }

    void OnSceneWasLoaded()
    {
        FrameTick();
    }

    IEnumerator FrameTickLoop()
    {
        while (true)
        {
            FrameTick();

            if (manualFrameAdvance)
            {
                // Waits until T is pressed or manual mode is switched off.
                while (manualFrameAdvance && !Input.GetKeyDown(KeyCode.T))
                    yield return 0;
                yield return 0;
            }
            else if(fastForward)
            {
                yield return 0;
            }
            else
            {
                yield return 0;

                // Waits at least one frame, then until deltaTime (1/12 s by default) of scaled
                // Time.time has passed and the loop is enabled.
                while (Time.time - lastFrameTickTime < deltaTime || !frameLoopEnabled)
                    yield return 0;
            }
        }
    }

    public static void FrameTick()
    {
        time += deltaTime;

        lastFrameTickTime = Time.time;

        if (OnFrameTick != null)
            OnFrameTick();

        if (OnLateFrameTick != null)
            OnLateFrameTick();
    }
}
