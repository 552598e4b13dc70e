/*
 * Divides animation pixel sizes by pixelsPerUnit to get world units; e.g. (32, 16) at 16 per unit
 * gives (2, 1, 0).
 */
using UnityEngine;

public static class TransformUtils
{
    public static float AnimationPixelsToWorld(float pixels, float pixelsPerUnit)
    {
        return pixels / pixelsPerUnit;
    }

    public static Vector3 AnimationPixelsToWorld(Vector2 pixels, float pixelsPerUnit)
    {
        return new Vector3(pixels.x / pixelsPerUnit, pixels.y / pixelsPerUnit, 0f);
    }
}
