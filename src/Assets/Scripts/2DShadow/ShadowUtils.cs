/*
 * Projects world points onto a ShadowTarget's ground line and finds the settings and target a
 * shadow object should use.
 */
using UnityEngine;

public static class ShadowUtils
{
    public static Matrix4x4 GetProjectionGroundOffsetMatrix(float zDepth, ShadowSettings shadowSettings)
    {
        // Lowers the ground by zDepth times distScaleFactor; zDepth 2 with factor 0.8 moves it 1.6
        // units down in the target's space.
        return Matrix4x4.TRS(new Vector3(0, -zDepth * shadowSettings.distScaleFactor, 0), Quaternion.identity, Vector3.one);
    }
    public static Vector3 GetProjectedPoint(Vector3 point, ShadowSettings shadowSettings, ShadowTarget shadowTarget, float zDepth)
    {

        Matrix4x4 groundMatrix = shadowTarget.transform.localToWorldMatrix * GetProjectionGroundOffsetMatrix(zDepth, shadowSettings);
        Matrix4x4 groundMatrixInverse = groundMatrix.inverse;
        return GetProjectedPoint(point,shadowSettings, shadowTarget, groundMatrix, groundMatrixInverse);
    }
    /// <summary>
    /// Works in the ground's local space: height p.y shifts x by tan(lightAngle plus target z
    /// rotation) times p.y, y becomes lightAngleTanZ times p.y times distScaleFactor, and z becomes
    /// 0. With angles -25 and 0 and rotation 0, local (2, 4) maps to about (3.87, 0).
    /// </summary>
    public static Vector3 GetProjectedPoint(Vector3 point, ShadowSettings shadowSettings, ShadowTarget shadowTarget, Matrix4x4 groundMatrix, Matrix4x4 groundMatrixInverse)
    {
        Vector3 p = groundMatrixInverse.MultiplyPoint3x4(point);
        Vector3 m = new Vector3(p.x - Mathf.Tan((shadowSettings.lightAngle + shadowTarget.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad) * p.y,
            shadowSettings.lightAngleTanZ * p.y * shadowSettings.distScaleFactor);
        return groundMatrix.MultiplyPoint3x4(m);
    }

    /// <summary>
    /// Checks this object and its direct children, then repeats that for each ancestor; only at the
    /// root does it fall back to any ShadowSettings in the scene.
    /// </summary>
    public static ShadowSettings FindShadowSettings(GameObject obj)
    {
        ShadowSettings shadowSettings = obj.GetComponent<ShadowSettings>();
        if (shadowSettings)
            return shadowSettings;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            shadowSettings = obj.transform.GetChild(i).GetComponent<ShadowSettings>();
            if (shadowSettings)
                return shadowSettings;
        }
        if (obj.transform.parent)
            return FindShadowSettings(obj.transform.parent.gameObject);
        return Object.FindObjectOfType<ShadowSettings>();
    }
    /// <summary>
    /// Searches under this object, then under each ancestor in turn, and returns null at the root.
    /// </summary>
    public static ShadowTarget FindShadowTarget(GameObject obj)
    {
        ShadowTarget st = obj.transform.GetComponentInChildren<ShadowTarget>();
        if (st)
            return st;
        if (obj.transform.parent)
            return FindShadowTarget(obj.transform.parent.gameObject);
        return null;
    }
}
