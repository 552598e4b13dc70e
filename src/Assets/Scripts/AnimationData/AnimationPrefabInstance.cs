/*
 * Collects child sprite renderers on Awake and raises onFinish when Finish is called; listeners
 * are removed on destroy.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationPrefabInstance : MonoBehaviour
{
    public UnityEvent onFinish;
    internal SpriteRenderer[] spriteRenderersForBounds;

    private void Awake()
    {
        spriteRenderersForBounds = GetComponentsInChildren<SpriteRenderer>();
    }

    private void OnDestroy()
    {
        onFinish.RemoveAllListeners();
    }
    public void Finish()
    {
        onFinish.Invoke();
    }
}
