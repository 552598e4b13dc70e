/*
 * Each LateUpdate, also in the editor, moves this object to the ground projection of source and
 * gives it the target's rotation, hiding the renderer when source is inactive or no target is
 * found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleShadow : MonoBehaviour
{
    public Transform source;
    public ShadowTarget shadowTarget;
    public float shadowZOffset;
    private Vector3 shadowPoint;
    private ShadowSettings shadowSettings;
    private Renderer _renderer;
    private Renderer renderer
    {
        get
        {
            if (!_renderer)
                _renderer = GetComponent<Renderer>();
            return _renderer;
        }
    }
    void Awake()
    { }


    /// <summary>
    /// Shows the line from source to the last computed shadow point.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(source.transform.position, shadowPoint);
    }

    void LateUpdate()
    {
        // Without a source nothing changes, not even renderer visibility.
        if (!source)
            return;
        if (!source || !source.gameObject.activeInHierarchy)
        {
            renderer.enabled = false;
        }
        else
            renderer.enabled = true;
        if (!shadowSettings)
            shadowSettings = ShadowUtils.FindShadowSettings(this.gameObject);
        if (!shadowTarget)
            shadowTarget = ShadowUtils.FindShadowTarget(this.gameObject);
        if (!shadowTarget) { renderer.enabled = false; return; }

        // shadowZOffset is used as depth, lowering the ground by it times distScaleFactor.
        shadowPoint = ShadowUtils.GetProjectedPoint(source.transform.position, shadowSettings, shadowTarget, shadowZOffset);
        transform.position = shadowPoint;
        transform.rotation = shadowTarget.transform.rotation;
    }
}
