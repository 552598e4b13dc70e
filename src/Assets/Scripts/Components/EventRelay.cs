/*
 * Forwards a call to Invoke onto a UnityEvent, either at once or after delay seconds counted in
 * Update with scaled time. Each Invoke restarts the countdown, and singleActivation ignores every
 * call after the first.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventRelay : MonoBehaviour
{

	public UnityEvent evt;

    [SerializeField] private float _delay;
    public float delay
    {
        get { return _delay; }
        set { _delay = value; }
    }
	public bool singleActivation;

    bool wasActivated;
    bool eventSent;
	float timeSinceActivation;

	[ContextMenu("Invoke")]
	public void Invoke ()
	{
        if (singleActivation && wasActivated)
            return;

	    wasActivated = true;
	    timeSinceActivation = 0f;
	    eventSent = false;

        // With zero delay the event fires here only while the component and object are active;
        // otherwise eventSent stays false and Update sends it once it runs with a positive
        // Time.deltaTime.
        if (delay == 0f)
	    {
	        if (enabled && gameObject.activeInHierarchy)
	        {
                eventSent = true;
                evt.Invoke();
	        }
	    }
	}

	void Update ()
	{
		if (wasActivated && !eventSent)
		{
			timeSinceActivation += Time.deltaTime;

			// The comparison is strict, so a countdown of 0.5 needs elapsed time above 0.5, not
			// equal to it.
			if (timeSinceActivation > delay)
			{
                eventSent = true;
				evt.Invoke();
			}
		}
	}
}
