using UnityEngine;

/// <summary>
/// Base class for animator. Only one animation possible at the moment.
/// </summary>
[SelectionBase]
public class SpriteAnimationControllerBase : MonoBehaviour
{
    public event System.Action<string> OnAnimationFinished;
    public event System.Action<string> OnAnimationEvent;
    public event System.Action<SpriteAnimationFrame> OnMove;
    public event System.Action<SpriteAnimationFrame> OnFrameChanged;
    public event System.Action OnFlipDir;
    public event System.Action OnPrefabStart;
    public event System.Action OnPrefabEnd;
    System.Action onFinishCurrentAnim;
    /// <summary>
    /// Progress from 0 to 1 over frame indices; e.g. 5 frames at frame 2 gives 0.5. Max keeps a
    /// single-frame animation from dividing by zero.
    /// </summary>
    public float animationProgress => currentFrameId / Mathf.Max(1f, currentAnim.frames.Count - 1);

    /// <summary>
    /// Returns current sprite anim or null
    /// </summary>
    public SpriteAnimation currentAnim {
        get
        {
            // Resolved by name through the animation manager on every access; null when there is
            // no name or no manager.
            if (string.IsNullOrEmpty(currentAnimName) || GameScene.animationManager == null)
                return null;
            return GameScene.animationManager.GetAnimationByName(currentAnimName);
        }
    }
    public SpriteAnimationFrame currentFrame
    {
        get
        {
            if (currentAnim == null || currentAnim.frames == null || currentAnim.frames.Count == 0)
                return null;
            // Relies on Step resetting currentFrameId to 0 once it reaches the frame count.
            return currentAnim.frames[currentFrameId];
        }
    }

    /// <summary>
    /// Is prefab set to current animationis spawned?
    /// </summary>
    public bool puppedSpawned { get; private set; }
    /// <summary>
    /// Use it to disable prefab for current anim and stop going frames.
    /// </summary>
    public bool puppetFinished { get; private set; }
    public string currentAnimName { get; private set; }
    public int currentFrameId { get; private set; }

    /// <summary>
    /// returns current frame sprite name. 
    /// </summary>
    public string currentFrameName
    {
        get
        {
            if (currentFrame == null || currentFrame.compoundSprite == null||currentFrame.compoundSprite.sprite==null)
                return string.Empty;
            return currentFrame.compoundSprite.sprite.name;
        }
    }


    #region Animation API

    /// <summary>
    /// Resets animation only. No direct call to OnFrameChanged. No prefab changing
    /// </summary>
    public void ClearAnimation()
    {
        // Also resets the frame to 0 and drops the onFinish callback without calling it.
        SetAnimation(null);
    }
    /// <summary>
    /// Sets animation. Still need to call AnimationManager.MainUpdate to change frame mesh
    /// </summary>
    /// <param name="animName"></param>
    /// <param name="onFinish"></param>
    public void SetAnimation(string animName, System.Action onFinish = null)
    {
        currentAnimName = animName;
        currentFrameId = 0;
        onFinishCurrentAnim = onFinish;
        // Prefab state changes only when the name resolves; a null or unknown name leaves it
        // unchanged.
        if (currentAnim)
        {
            SetPuppetActive(currentAnim.prefab != null);
        }
    }
    /// <summary>
    /// Sets prefab spawned/startted or despawned/terminated. Removes old
    /// </summary>
    public void SetPuppetActive(bool a)
    {
        // Returns early when the state is unchanged, so OnPrefabEnd and OnPrefabStart fire only on
        // real transitions.
        if (a == puppedSpawned)
            return;
        if (puppedSpawned)
        {
            if (OnPrefabEnd != null)
                OnPrefabEnd();
        }
        puppedSpawned = a;
        if (puppedSpawned)
        {
            if (OnPrefabStart != null)
                OnPrefabStart();
        }
        // Every transition starts with puppetFinished cleared.
        puppetFinished = false;
    }
    /// <summary>
    /// Lets animator's step down
    /// </summary>
    public void FinishPuppet()
    {
        puppetFinished = true;
    }
    /// <summary>
    /// Should be called once update per frame.
    /// </summary>
    public virtual void UpdateAnimation()
    {
        Step();
        SendFrameEvent();
    }

    #endregion

    protected virtual bool Step()
    {
        if (currentAnim == null)
            return false;
        // A prefab-driven animation holds its current frame until FinishPuppet is called.
        if (currentAnim.prefab != null)
        {
            if (!puppetFinished)
                return true;
        }
        // OnMove reports the frame being left, before the index advances.
        if (currentFrame != null)
            if (OnMove != null)
                OnMove(currentFrame);
        currentFrameId++;
        bool finished = currentFrameId >= currentAnim.frames.Count;
        if (finished)
        {
            // The name and flip flag are copied before the state is cleared, so callbacks below
            // can start a new animation without it being overwritten.
            var animPrevName = currentAnimName;
            var flipAtEnd = currentAnim.flipDirectionAtEnd;
            currentFrameId = 0;
            currentAnimName = null;
            if (puppetFinished)
                SetPuppetActive(false);
            if (onFinishCurrentAnim != null)
            {
                var onFinish = onFinishCurrentAnim;
                // Cleared before the call, so a callback that sets a new onFinish through
                // SetAnimation keeps it.
                onFinishCurrentAnim = null;
                onFinish();
            }
            if (flipAtEnd)
                if (OnFlipDir != null)
                    OnFlipDir();
            if (OnAnimationFinished != null)
                OnAnimationFinished(animPrevName);
        }
        // False once the animation has finished in this step; the queued controller uses this to
        // start the next one.
        return !finished;
    }
    public void SendFrameEvent()
    {
        if (OnFrameChanged != null)
        {
            // Listeners receive null while this component is disabled or inactive.
            OnFrameChanged(this.enabled && gameObject.activeInHierarchy ? currentFrame : null);
        }
        if (currentFrame != null)
        {
            if (currentFrame.events != null && OnAnimationEvent != null)
            {
                // Events are sent on every call, so a frame held by a prefab resends its events on
                // each update.
                for (int i = 0; i < currentFrame.events.Count; i++)
                {
                    OnAnimationEvent(currentFrame.events[i]);
                }
            }
        }
    }
}
