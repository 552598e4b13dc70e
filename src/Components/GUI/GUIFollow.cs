/*
 * Anchors a UI element to a world-space target. On enable and each LateUpdate, also in edit mode,
 * the target's screen point through cam is normalized to Camera.main's pixel rect. The result is
 * written into the chosen sides of anchorMin and anchorMax.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIFollow : MonoBehaviour
{

	public Camera cam;
	public Transform target;
	public bool followTop;
	public bool followBottom;
	public bool followLeft;
	public bool followRight;
	private Canvas canvas;

	void Awake ()
	{
		
	}

	void OnEnable()
	{
		UpdatePosition ();
	}

	void LateUpdate ()
	{
		UpdatePosition ();
	}

	void UpdatePosition ()
	{
		if (!target || !Camera.main)
			return;
		if (!canvas)
			canvas = GetComponentInParent<Canvas>();

		if (!cam)
			cam = Camera.main;
		RectTransform r = GetComponent<RectTransform>();
        // Example: a target at the centre of the main camera's view gives p = (0.5, 0.5), so with
        // followTop and followRight the top-right anchor moves to the centre.
        Vector2 p = Rect.PointToNormalized(Camera.main.pixelRect, RectTransformUtility.WorldToScreenPoint(cam, target.position));

        // Sides not followed keep their current anchor values.
        r.anchorMax = new Vector2(followRight ? p.x : r.anchorMax.x, followTop ? p.y : r.anchorMax.y);
        r.anchorMin = new Vector2(followLeft ? p.x : r.anchorMin.x, followBottom ? p.y : r.anchorMin.y);
	}


}
