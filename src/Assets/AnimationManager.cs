/*
 * Indexes the inspector-assigned sprite animations by their name in Start, so callers can fetch
 * one by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public SpriteAnimation[] allAnimations;

    private Dictionary<string, SpriteAnimation> allAnimationsByName = new Dictionary<string, SpriteAnimation>();

    void Start()
    {
        for (var i = 0; i < allAnimations.Length; i++)
        {
            // Add throws if two animations share a name.
            allAnimationsByName.Add(allAnimations[i].name, allAnimations[i]);
        }
    }

    public SpriteAnimation GetAnimationByName(string animationName)
    {
        // The indexer throws for an unknown name, and for every name before Start has run.
        return allAnimationsByName[animationName];
    }
}
