using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Both calls get the object, so one handler can track several grabs.
/// </summary>
public interface IGrabHandler {
	/// Called when a physics object is grabbed by player.
	void OnGrabObject(PhysicsGrabObject obj);
	/// Called when a physics object is dropped by player.
	void OnReleaseObject(PhysicsGrabObject obj);
}
