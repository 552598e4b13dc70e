/*
 * Extends the base controller with a queue of animation names and their finish callbacks. When the
 * current animation ends, Step starts the next queued one, or restarts the previous one if the
 * queue is empty, so the last animation repeats. UpdateAnimation runs at most once per Unity
 * frame. PlayImmediately replaces the queue and steps right away, or, when called during an
 * update, asks the update loop for another Step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class for animator. Animation queue possible
/// </summary>
public class SpriteAnimationControllerQueued : SpriteAnimationControllerBase
{
    public int lastAnimationUpdateFrame { get; protected set; }
    bool cancelCurrentAnim;
    bool isUpdatingAnimation = false;
    bool requireImmediateStep = false;
    [HideInInspector]
    public List<string> animQueue = new List<string>();
    /// <summary>
    /// Parallel to animQueue: each name has its callback at the same index, so the code adds to and
    /// removes from both lists together.
    /// </summary>
    public List<System.Action> animQueueActions = new List<System.Action>();
    [HideInInspector]
    public List<string> animQueueHistory = new List<string>();


    public void AddToQueue(string anim, System.Action onFinish = null)
    {
        animQueue.Add(anim);
        animQueueActions.Add(onFinish);
        animQueueHistory.Add(anim);
        // History keeps at least the last 10 names, and more while the queue is longer; ClearQueue
        // leaves it untouched.
        while (animQueueHistory.Count > Mathf.Max(10, animQueue.Count))
            animQueueHistory.RemoveAt(0);
    }
    public void ClearQueue()
    {
        animQueue.Clear();
        animQueueActions.Clear();
    }
    public void PlayImmediately(string anim, System.Action onFinish = null)
    {
        if (currentAnim != null)
            cancelCurrentAnim = true;
        animQueue.Clear();
        animQueueActions.Clear();
        AddToQueue(anim, onFinish);
        if (isUpdatingAnimation)
            requireImmediateStep = true;
        else
        {
            // Resetting the frame guard lets this call step even if an update already ran this
            // frame.
            lastAnimationUpdateFrame = -1;
            UpdateAnimation();
        }
    }

    /// <summary>
    /// Should be called once update per frame.
    /// </summary>
    public override void UpdateAnimation()
    {
        if (lastAnimationUpdateFrame == Time.frameCount)
            return;
        isUpdatingAnimation = true;
        // Step clears the flag before sending its frame events, so only a PlayImmediately raised
        // from those events causes another pass.
        do
        {
            Step();
        }
        while (requireImmediateStep);
        isUpdatingAnimation = false;
        lastAnimationUpdateFrame = Time.frameCount;
    }
    protected override bool Step()
    {
        var animPrevName = currentAnimName;
        // Clearing the name makes base.Step find no animation and return false, so the newly
        // queued animation is taken in this same Step.
        if (cancelCurrentAnim)
        {
            cancelCurrentAnim = false;
            if (currentAnimName != null)
                ClearAnimation();
        }
        var result = base.Step();
        if (!result)
        {
            if (animQueue.Count > 0)
            {
                SetAnimation(animQueue[0], animQueueActions[0]);
                animQueue.RemoveAt(0);
                animQueueActions.RemoveAt(0);
            }
            else
                SetAnimation(animPrevName);
        }
        if (requireImmediateStep)
        {
            requireImmediateStep = false;
        }
        SendFrameEvent();
        return result;
    }

    public bool HasAnimationsInQueue()
    {
        return animQueue.Count > 0;
    }

    public int QueueLength
    {
        get
        {
            return animQueue.Count;
        }
    }

    /// <summary>
    /// Sums the offsets still to come: the current animation from its current frame unless it is
    /// cancelled, then each queued one from frame 0. Offsets are negated after every animation that
    /// flips at its end.
    /// </summary>
    public Vector3 GetQueuedAnimWorldOffset()
    {
        Vector3 result = Vector2.zero;
        int dirMultiplier = 1;
        if (currentAnim != null)
        {
            if (!cancelCurrentAnim)
            {
                result += SpriteUtils.GetAddedWorldOffsets(currentAnim, currentFrameId) * dirMultiplier;
            }
            if (currentAnim.flipDirectionAtEnd)
            {
                dirMultiplier = -dirMultiplier;
            }
        }
        for (int i = 0; i < animQueue.Count; i++)
        {
            var anim = GameScene.animationManager.GetAnimationByName(animQueue[i]);
            result += SpriteUtils.GetAddedWorldOffsets(anim, 0) * dirMultiplier;
            if (anim.flipDirectionAtEnd)
            {
                dirMultiplier = -dirMultiplier;
            }
        }
        return result;

    }
}
