/*
 * Minimal frame renderer: on each frame change it puts the frame's main sprite on this object's
 * SpriteRenderer, or clears it when the frame or its compound sprite is missing.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteAnimationControllerBase))]
public class SpriteAnimationRendererSimple : MonoBehaviour {

    SpriteAnimationControllerBase controller;
    SpriteRenderer mainRenderer;

    void Awake()
    {
        mainRenderer = GetComponent<SpriteRenderer>();
        controller = GetComponent<SpriteAnimationControllerBase>();
        controller.OnFrameChanged += OnFrameChanged;
        // Clears the sprite until the first frame arrives.
        OnFrameChanged(null);//empty sprite
    }

    void OnDestroy()
    {
        controller.OnFrameChanged -= OnFrameChanged;
    }

    void OnFrameChanged(SpriteAnimationFrame frame)
    {
        if(frame == null || frame.compoundSprite == null)
        {
            mainRenderer.sprite = null;
        }
        else
        {
            mainRenderer.sprite = frame.compoundSprite.sprite;
        }
    }
}
