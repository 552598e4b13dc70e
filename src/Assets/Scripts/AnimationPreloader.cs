/*
 * Holds an inspector-assigned list of SpriteAnimation references; every lifecycle method here is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationPreloader : MonoBehaviour
{


    public List<SpriteAnimation> animations;

    void Reset()
    {
    }

    void Start()
    {
    }

    void OnDestroy()
    {
    }

}
