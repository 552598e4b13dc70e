/*
 * Starts the fingers object's two-finger puppet action immediately when the scene starts.
 */
using UnityEngine;

public class StartFingersState : MonoBehaviour {
	public InteractiveObject fingers;

	void Start () {
		fingers.StartActionImmediately("anim-puppet-twofingers");
	}
}
