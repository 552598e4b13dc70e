/*
 * Stretches a shadow sprite between the ground projections of two source points. Awake finds the
 * settings and target that Start needs. When source2 is set, Start wraps this object in a new
 * parent placed at it and turned toward target2, recording the starting length and ellipse radius.
 * Each LateUpdate moves that parent to source1's projection. With source2 and target2 set, it also
 * turns the parent toward source2's projection and scales it by the ratios to those starting
 * values.
 */
using UnityEngine;

public class TwoPointShadow : MonoBehaviour
{
    public Transform target1 => transform;
    public Transform target2;
    public Transform source1;
    public Transform source2;
    Transform scaleTransform;
    public ShadowTarget shadowTarget;
    private Renderer thisRenderer;
    private float startLength = 1;
    private float startRadiusOnEllipseNormalized;
    public float zOffset;
    private ShadowSettings shadowSettings;

    void Awake()
    {
        thisRenderer = GetComponent<Renderer>();
        if (!shadowSettings)
            shadowSettings = ShadowUtils.FindShadowSettings(this.gameObject);
        if (!shadowTarget)
            shadowTarget = ShadowUtils.FindShadowTarget(this.gameObject);
    }
    void Start()
    {
        if (!source1)
            return;
        if (source2)
        {
            float targetAngle = 0;
            if (target2)
            {
                Vector3 dir = (target2.position - target1.position);
                targetAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                startLength = dir.magnitude;
                // Radius of an ellipse with axes 1 and distScaleFactor, taken perpendicular to the
                // direction. With factor 0.8, a direction of 0 degrees gives radAngle -90 and
                // radius 0.8, and a direction of 90 gives 1.
                var radAngle = ((targetAngle - 90)) * Mathf.Deg2Rad;
                startRadiusOnEllipseNormalized = new Vector2(Mathf.Cos(radAngle), Mathf.Sin(radAngle) * shadowSettings.distScaleFactor).magnitude;
            }
            scaleTransform = (new GameObject(name + "-ScaleTransform")).transform;
            scaleTransform.position = target1.position;
            scaleTransform.rotation = Quaternion.Euler(0, 0, targetAngle);
            scaleTransform.parent = shadowSettings.transform;
            // This object hangs under the scale parent, so scaling the parent stretches the sprite
            // around its offset from target1.
            transform.parent = scaleTransform;
        }
        else
        {
            scaleTransform = transform;
            // Without source2, this object itself is moved each frame and is never rotated or
            // scaled.
            transform.parent = GameObject.FindObjectOfType<ShadowSettings>().transform;

        }
    }
    void LateUpdate()
    {
        if (!source1 || !source1.gameObject.activeInHierarchy)
        {
            thisRenderer.enabled = false;
            if (!source1)
                return;
        }
        else
            thisRenderer.enabled = true;

        Vector3 projectedPoint1 = ShadowUtils.GetProjectedPoint(source1.transform.position, shadowSettings, shadowTarget, 0) +
            Vector3.forward * zOffset;
        Debug.DrawLine(source1.transform.position, projectedPoint1, Color.yellow);
        scaleTransform.position = projectedPoint1;

        if (source2 && target2)
        {
            Vector3 projectedPoint2 = ShadowUtils.GetProjectedPoint(source2.transform.position, shadowSettings, shadowTarget, 0) +
                Vector3.forward * zOffset;
            Vector3 dir = (projectedPoint2 - projectedPoint1);
            float targetAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            var radAngle = ((targetAngle - 90)) * Mathf.Deg2Rad;
            float radius = new Vector2(Mathf.Cos(radAngle), Mathf.Sin(radAngle) * shadowSettings.distScaleFactor).magnitude;
            scaleTransform.rotation = Quaternion.Euler(0, 0, targetAngle);
            // Example: start length 2 and projected length 3 give x scale 1.5.
            scaleTransform.localScale = new Vector3(dir.magnitude / startLength, radius / startRadiusOnEllipseNormalized, 1f);

            Debug.DrawLine(projectedPoint1, projectedPoint2, Color.red);
            Debug.DrawLine(source2.transform.position, projectedPoint2, Color.yellow);
        }
    }
}
