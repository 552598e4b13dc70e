/*
 * Sizes an orthographic camera by physical screen height and scales particles against the main
 * camera.
 */
using UnityEngine;

public class FeedbackCam : MonoBehaviour {
	public float speedInfluence = 0.5f;

	public float scale = 6f;

	public float particleToScreenScale = 0.1f;

	public Camera cam
	{
		get;
		private set;
	}

	public float particleScale
	{
		get
		{
			return cam.orthographicSize / (GameScene.mainCamera.cam.orthographicSize / GameScene.mainCamera.sceneScale) * particleToScreenScale;
		}
	}

	void Awake()
	{
		cam = GetComponent<Camera>();
	}

	void Update()
	{
		// E.g. 1080 px at 360 dpi and scale 6 give size 0.5.
		cam.orthographicSize = Screen.height / ScreenManager.physicalDpi / scale;
	}
}
