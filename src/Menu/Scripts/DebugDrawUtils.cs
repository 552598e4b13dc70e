/*
 * Draws screen-space shapes with Debug lines by turning each screen point into a world point on
 * Camera.main's near clip plane, so the lines lie just in front of that camera; only x and y of
 * the given points are used.
 */
using UnityEngine;

public static class DebugDrawUtils
{
    public static void DrawScreenRect(Rect rect, Color color)
    {
        // Traces the rect's four edges in turn: bottom, right, top, then left, each corner
        // projected anew.
        Debug.DrawLine(Camera.main.ScreenToWorldPoint(new Vector3(rect.xMin,rect.yMin, Camera.main.nearClipPlane)),
            Camera.main.ScreenToWorldPoint(new Vector3(rect.xMax, rect.yMin, Camera.main.nearClipPlane)), color);
        Debug.DrawLine(Camera.main.ScreenToWorldPoint(new Vector3(rect.xMax, rect.yMin, Camera.main.nearClipPlane)),
             Camera.main.ScreenToWorldPoint(new Vector3(rect.xMax, rect.yMax, Camera.main.nearClipPlane)), color);
        Debug.DrawLine(Camera.main.ScreenToWorldPoint(new Vector3(rect.xMax, rect.yMax, Camera.main.nearClipPlane)),
             Camera.main.ScreenToWorldPoint(new Vector3(rect.xMin, rect.yMax, Camera.main.nearClipPlane)), color);
        Debug.DrawLine(Camera.main.ScreenToWorldPoint(new Vector3(rect.xMin, rect.yMax, Camera.main.nearClipPlane)),
             Camera.main.ScreenToWorldPoint(new Vector3(rect.xMin, rect.yMin, Camera.main.nearClipPlane)), color);
    }

    public static void DrawScreenRay(Vector3 origin, Vector3 dir, Color color)
    {
        // Only the origin is converted; dir goes to Debug.DrawRay as a world-space vector.
        Debug.DrawRay(Camera.main.ScreenToWorldPoint(new Vector3(origin.x, origin.y, Camera.main.nearClipPlane)), dir, color);
    }

    public static void DrawScreenLine(Vector3 p1, Vector3 p2, Color color)
    {
        Debug.DrawLine(Camera.main.ScreenToWorldPoint(new Vector3(p1.x, p1.y, Camera.main.nearClipPlane)),
           Camera.main.ScreenToWorldPoint(new Vector3(p2.x, p2.y, Camera.main.nearClipPlane)), color);
    }
}
