/*
 * Draws editor gizmo outlines of screen-sized boxes around this object. It draws 16:9 and 4:3
 * boxes at the big and small screen scales, plus a 16:9 box at scene scale 1 when draw3pxScale is
 * set.
 */
using UnityEngine;

public class ShowScreenSize : MonoBehaviour {
	public bool draw3pxScale;

	void OnDrawGizmos() {
		Draw(16f/9f, ScreenManager.bigScreenScale, 1.66666666f);
		Draw(16f/9f, ScreenManager.smallScreenScale, 1.66666666f);
		Draw(4f/3f, ScreenManager.bigScreenScale, 1.66666666f);
		Draw(4f/3f, ScreenManager.smallScreenScale, 1.66666666f);
		if (draw3pxScale) {
			Draw(16f/9f, ScreenManager.smallScreenScale, 1f);
		}
	}

	void Draw(float aspect, float deviceScale, float sceneScale) {
		Gizmos.color = new Color(0.1f, 0.1f, 0.1f, 1f);

		// Half-height is 4 / deviceScale / sceneScale. Example: device scale 1 and scene scale
		// 1.66666666 give 2.4, so the box is 4.8 high and 4.8 × aspect wide.
		var size = (1f / deviceScale) * 4f / sceneScale;
		Gizmos.DrawWireCube(transform.position, new Vector3(size * 2f * aspect, size * 2f, 0f));
	}
}
