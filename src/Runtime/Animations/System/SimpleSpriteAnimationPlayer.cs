/*
 * Cycles the sprites array on this object's SpriteRenderer or Image at a fixed fps, either looping
 * or stopping on the last sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleSpriteAnimationPlayer : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    Image image;
    public float fps = 30;
    public bool playAtStart = true;
    public enum Mode { Loop, OnceAndClamp };
    public Mode mode;
    int currentFrame = 0;
    float lastFrameTime = 0;
    private bool isPlaying = false;

    public Sprite[] sprites;
    /// <summary>
    /// Components are fetched only while neither is cached; if both exist, setting writes to both
    /// and reading prefers the SpriteRenderer.
    /// </summary>
    private Sprite currentSprite { get {
            if (!spriteRenderer&&!image)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
                image = GetComponent<Image>();
            }
            if (spriteRenderer)
                return spriteRenderer.sprite;
            if (image)
                return image.sprite;
            return null;
        }

        set
        {
            if (!spriteRenderer && !image)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
                image = GetComponent<Image>();
            }
            if (spriteRenderer)
                spriteRenderer.sprite = value;
            if (image)
                image.sprite = value;
        }
    }
    void Start()
    {
        if (playAtStart)
            Play();
    }
    public void Play()
    {
        isPlaying = true;
        currentFrame = 0;
        lastFrameTime = Time.time;
        UpdateSprite();
    }

    private void Reset()
    {
        // When the component is added or reset in the editor, seeds the list with the sprite
        // already shown.
        if (sprites == null || sprites.Length == 0)
        {
            sprites = new Sprite[1];
            sprites[0] = currentSprite;
        }
    }
    void LateUpdate()
    {
        if (!isPlaying)
            return;
        // OnceAndClamp stops once the last index is reached, and the loop below also breaks there
        // so catch-up never passes it.
        if (mode == Mode.OnceAndClamp)
            if(currentFrame == sprites.Length - 1)
            return;
        while (Time.time - lastFrameTime > 1f / fps)
        {
            lastFrameTime += 1f / fps;
            currentFrame++;
            UpdateSprite();
            if (mode == Mode.OnceAndClamp && currentFrame == sprites.Length - 1)
                break;
        }
    }
    void UpdateSprite()
    {
        // The modulo wraps looping playback: with 4 sprites, frame 5 shows sprite 1.
        currentSprite = sprites[currentFrame % sprites.Length];
    }
}
