/*
 * Animation asset: a frame list, an optional prefab and a flag to flip direction when it ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains animation frames and properties.
/// </summary>
public class SpriteAnimation : ScriptableObject
{
    public List<SpriteAnimationFrame> frames = new List<SpriteAnimationFrame>();
    public bool flipDirectionAtEnd;
    [UnityEngine.Serialization.FormerlySerializedAs("puppetPrefab")]
    public GameObject prefab;
    private string _cachedName;
    public string cachedName
    {
        get
        {
            // Caches the object name, re-reading it after OnEnable clears it or while it is empty.
            if (string.IsNullOrEmpty(_cachedName))
                _cachedName = name;
            return _cachedName;
        }
    }
    void OnEnable() { _cachedName = null; }

}
