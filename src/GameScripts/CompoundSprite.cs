/*
 * Data asset grouping a sprite with shadow, mirrored shadow, extra sprite and secondary pivot.
 */
using UnityEngine;

public class CompoundSprite : ScriptableObject {
    public Sprite sprite;
    public Sprite shadowSprite;
    public Sprite shadowSpriteMirrored;
    public Sprite additionalSprite;
    public Vector2 secondaryPivotOffset;
    public float secondaryPivotAngle;
}
