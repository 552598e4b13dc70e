/*
 * Per-body grab options that PhysicsGrabObject reads when it grabs that body.
 */
using UnityEngine;

public class PhysicsGrabSettings : MonoBehaviour
{
	public bool noHorizontalForce = false;
	public SoundDefinition grabSound;
	public bool ignore = true;
	public float breakForce = -1;
}
