/*
 * Every LateUpdate, also in the editor, draws a spline's shadow: it gets the spline's draw points,
 * projects each one onto the ground of the nearest ShadowTarget and feeds them to this object's
 * LineRenderer. Settings, renderer and target are looked up lazily and then cached.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class LineShadow : MonoBehaviour
{
    public int resolution = 20;
    public float zOffset;
    public BezierSplineComponent sourceSpline;
    public ShadowTarget shadowTarget;
    private LineRenderer lineRenderer;
    private ShadowSettings shadowSettings;
    private Vector3[] points;

    void OnDrawGizmosSelected()
    {

    }
    void LateUpdate()
    {
        if (!shadowSettings)
            shadowSettings = ShadowUtils.FindShadowSettings(this.gameObject);
        if (!lineRenderer)
            lineRenderer = GetComponent<LineRenderer>();
        if (!shadowTarget)
            shadowTarget = ShadowUtils.FindShadowTarget(this.gameObject);
        // With no target or fewer than two spline points, the line is emptied rather than left
        // showing an old shadow.
        if (!shadowTarget || sourceSpline.Spline.m_points.Count < 2) { lineRenderer.positionCount = 0; return; }
        sourceSpline.Spline.GenerateDrawPoints(resolution, out points);

        lineRenderer.positionCount = points.Length;

        // Built once at zero depth and reused for every point, rather than rebuilt per point by
        // the four-argument overload.
        Matrix4x4 groundMatrix = shadowTarget.transform.localToWorldMatrix * ShadowUtils.GetProjectionGroundOffsetMatrix(0, shadowSettings);
        Matrix4x4 groundMatrixInverse = groundMatrix.inverse;
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 projectedPoint = ShadowUtils.GetProjectedPoint(sourceSpline.transform.TransformPoint(points[i]), shadowSettings, shadowTarget, groundMatrix, groundMatrixInverse);
            lineRenderer.SetPosition(i, projectedPoint + Vector3.forward * zOffset);
        }

    }
}
