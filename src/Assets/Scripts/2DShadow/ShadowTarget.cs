/*
 * Marks a shadow ground line and draws it as a ten-unit gizmo along its right axis.
 */
using UnityEngine;

public class ShadowTarget : MonoBehaviour
{
    private float l = 5;
    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position - transform.right * l, transform.position + transform.right * l);
    }
}
