using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Contains displayed sprite name, offset, sound and animations events
/// </summary>
[Serializable]
public class SpriteAnimationFrame
{
    public Vector2 offset;
    public SoundDefinition sound;
    /// <summary>
    /// Names passed to OnAnimationEvent whenever this frame's events are sent; may be null.
    /// </summary>
    public List<string> events;
    public CompoundSprite compoundSprite;
}
