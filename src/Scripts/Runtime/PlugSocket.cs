/*
 * Falls back to its own transform when no plug transform is assigned.
 */
using UnityEngine;

public class PlugSocket : MonoBehaviour {

    public Transform plugTransform;

	// Use this for initialization
	void Awake () {
        if (!plugTransform) {
            plugTransform = transform;
        }
	}
}
