/*
 * Switches the Canvas on this object to camera space and renders it with the game's GUI camera,
 * once at Start.
 */
using UnityEngine;

public class AutoCanvasCamera : MonoBehaviour
{
	Canvas c;

	void Awake ()
	{
		c = GetComponent<Canvas>();
	}

	void Start ()
	{
		c.renderMode = RenderMode.ScreenSpaceCamera;
		c.worldCamera = Game.instance.guiCamera;
	}
}
