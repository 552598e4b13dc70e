/*
 * Each frame, turns this camera on when GameScene has no main camera or that camera is
 * constrained.
 */
using UnityEngine;

public class BackgroundCamera : MonoBehaviour
{
	private Camera cam;

	private void Awake()
	{
		cam = GetComponent<Camera>();
	}

	private void Update()
	{
		cam.enabled = !GameScene.mainCamera || GameScene.mainCamera.constrainer.isConstrained;
	}
}
