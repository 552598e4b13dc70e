/*
 * Invokes the onStart UnityEvent once, when Unity calls Start on this component.
 */
using UnityEngine;
using UnityEngine.Events;

public class StartEvent : MonoBehaviour
{

	public UnityEvent onStart;

	void Start ()
	{
		onStart.Invoke ();
	}
}
