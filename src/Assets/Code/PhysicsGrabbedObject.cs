/*
 * A component whose only data is a reference to a PhysicsGrabObject.
 */
using UnityEngine;

public class PhysicsGrabbedObject : MonoBehaviour
{
	public PhysicsGrabObject grabObject;
}
