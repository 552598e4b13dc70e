/*
 * Holds the light angles and the depth squash factor used by shadow projection.
 */
using UnityEngine;

public class ShadowSettings : MonoBehaviour
{
    public float lightAngle = -25;
    public float lightAngleZ;
    private float? _lightAngleTanZ;
    public float lightAngleTanZ
    {
        get
        {
            // Recomputed on each read in the editor so inspector edits apply at once.
            if (_lightAngleTanZ == null || Application.isEditor)
                _lightAngleTanZ = Mathf.Tan(lightAngleZ * Mathf.Deg2Rad);
            return _lightAngleTanZ.Value;
        }
    }
    public float distScaleFactor = 0.8f;

}
