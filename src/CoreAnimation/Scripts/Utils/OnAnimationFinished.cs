/*
 * Invokes onEvent when the assigned controller reports that the animation named exactly
 * animationName finished. A disabled component ignores it, and disableAfterEvent makes it fire
 * once until re-enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnAnimationFinished : MonoBehaviour {

    public UnityEvent onEvent;
    public SpriteAnimationControllerBase controller;

    public string animationName = string.Empty;

    public bool disableAfterEvent;

	// Use this for initialization
	void Start () {
        controller.OnAnimationFinished += AnimationFinished;
	}
	

    void OnDestroy()
    {
        controller.OnAnimationFinished -= AnimationFinished;
    }	

    void AnimationFinished(string obj)
    {
        if (!enabled)
        {
            return;
        }

        if(animationName == obj)
        {
            onEvent.Invoke();

            if(disableAfterEvent)
            {
                enabled = false;
            }
        }
    }
}
