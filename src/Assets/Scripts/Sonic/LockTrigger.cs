/*
 * Makes the first non-ignored rigidbody that enters this trigger kinematic, freezing it, then
 * invokes onLock once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockTrigger : MonoBehaviour {
	public List<Rigidbody2D> ignoredRigidbodies;
	bool locked;

	public UnityEngine.Events.UnityEvent onLock;

	public Rect inactiveInScreenRect = new Rect(0, 0, 1, 1);

	void Start () {
	}

	void OnTriggerEnter2D (Collider2D c) {
		if (ignoredRigidbodies.Contains (c.attachedRigidbody)) {
			return;
		}

		// Once locked is set, later entries are skipped, since nothing here resets the flag.
		if (locked) {
			return;
		}

		locked = true;

		c.attachedRigidbody.isKinematic = true;

		onLock.Invoke ();
	}
}
