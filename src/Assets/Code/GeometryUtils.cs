/*
 * Tests whether the segment from a to b meets rectangle r by clipping its parameter range [0, 1]
 * to the x slab, then to the y slab.
 */
using UnityEngine;

public static class GeometryUtils
{
	public static bool LineCrossesRect(Vector2 a, Vector2 b, Rect r)
	{
		float t0 = 0f, t1 = 1f;
		return ClipSlab(a.x, b.x - a.x, r.xMin, r.xMax, ref t0, ref t1) && ClipSlab(a.y, b.y - a.y, r.yMin, r.yMax, ref t0, ref t1);
	}

	static bool ClipSlab(float start, float dir, float min, float max, ref float t0, ref float t1)
	{
		// A segment parallel to this axis is inside the slab only if its start lies within it.
		if (dir == 0f)
			return start >= min && start <= max;

		float ta = (min - start) / dir;
		float tb = (max - start) / dir;
		t0 = Mathf.Max(t0, Mathf.Min(ta, tb));
		t1 = Mathf.Min(t1, Mathf.Max(ta, tb));
		return t0 <= t1;
	}
}
