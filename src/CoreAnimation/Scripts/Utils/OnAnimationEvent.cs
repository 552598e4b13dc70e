/*
 * Invokes onEvent when the assigned controller raises an animation event named exactly eventName;
 * with disableAfterEvent it fires once until re-enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnAnimationEvent : MonoBehaviour {

    public UnityEvent onEvent;
    public SpriteAnimationControllerBase controller;

    public string eventName = string.Empty;

    public bool disableAfterEvent;

    public bool debug;

	// Use this for initialization
	void Start () {
        // Subscribes in Start, so controller must be assigned by then, and events raised before
        // Start are not seen.
        controller.OnAnimationEvent += AnimationEvent;
	}
	

    void OnDestroy()
    {
        controller.OnAnimationEvent -= AnimationEvent;
    }	

    void AnimationEvent(string obj)
    {

        if (!enabled)
        {
            return;
        }

        if (debug)
        {
            Debug.Log("animation event");
        }
        if(eventName == obj)
        {
            onEvent.Invoke();

            if(disableAfterEvent)
            {
                enabled = false;
            }
        }
    }
}
