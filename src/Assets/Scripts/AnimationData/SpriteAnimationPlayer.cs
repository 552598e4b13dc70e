/*
 * Steps a sibling SpriteAnimationControllerBase at a fixed fps and, if loop is set, restarts an
 * animation by name when it finishes. Animations are played by name, so the controller resolves
 * them through GameScene.animationManager.
 */
using UnityEngine;

/// <summary>
/// Scene component to play sprite animation with SpriteAnimationControllerBase
/// </summary>
[RequireComponent(typeof(SpriteAnimationControllerBase))]
public class SpriteAnimationPlayer : MonoBehaviour
{
    public SpriteAnimation startAnim;
    public bool loop = false;
    public float fps = 30;
    float lastFrameTime;
    internal SpriteAnimationControllerBase controller;

    [ContextMenu("Create Animation")]
    void Anim()
    {
        startAnim = ScriptableObject.CreateInstance<SpriteAnimation>();
        startAnim.name = "Local Animation";
    }

    #region SetUp


    void Awake()
    {
        controller = GetComponent<SpriteAnimationControllerBase>();
    }

    void Start()
    {
        if (startAnim)
            Play(startAnim);
        controller.OnAnimationFinished += OnAnimationFinished;
    }
    private void OnDestroy()
    {
        controller.OnAnimationFinished -= OnAnimationFinished;
    }
    #endregion
    #region Animation API


    void Update()
    {
        // Catches up on missed frames: at 30 fps a 0.1 second frame runs about three steps. An fps
        // of 0 gives an infinite interval, so no step runs.
        while (Time.time - lastFrameTime > 1f / fps)
        {
            lastFrameTime += 1f / fps;
            controller.UpdateAnimation();
        }
    }

    void OnAnimationFinished(string anim)
    {
        // The controller has already cleared its current name when this fires, so playing the
        // previous name starts it again from frame 0.
        if (loop)
            Play(anim);
    }

    #endregion
    #region Player Control

    /// <summary>
    /// Start default animation
    /// </summary>
    public void Play()
    {
        if (!startAnim)
            throw new UnityException("start animation not set");

        Play(startAnim);
    }

    /// <summary>
    /// Start custon animation
    /// </summary>
    /// <param name="anim"></param>
    public void Play(SpriteAnimation anim)
    {
        Play(anim.name);
    }

    /// <summary>
    /// Start anim by name
    /// </summary>
    public void Play(string anim)
    {
        controller.SetAnimation(anim, null);
        // Sends frame 0 at once; resetting lastFrameTime keeps Update from running catch-up steps
        // for the time before Play.
        controller.SendFrameEvent();
        this.enabled = true;
        lastFrameTime = Time.time;
    }

    /// <summary>
    /// Stop sprite component
    /// </summary>
    public void Pause()
    {
        this.enabled = false;
    }

    /// <summary>
    /// Status
    /// </summary>
    public bool IsPaused
    {
        get
        {
            return this.enabled == false;
        }
    }
    /// <summary>
    /// Status
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            // Also false once a non-looping animation has finished, since the controller's current
            // name is then cleared.
            return this.enabled == true && controller.currentAnim;
        }
    }
    #endregion
}
