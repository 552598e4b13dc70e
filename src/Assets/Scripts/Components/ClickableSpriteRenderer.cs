/*
 * Mirrors a Clickable's pressed and toggle state on a SpriteRenderer by swapping between three
 * sprites. It refreshes on enable and whenever the Clickable raises onDown, onRelease or onToggle.
 */
using UnityEngine;

public class ClickableSpriteRenderer : MonoBehaviour {
	public Clickable source;
	public SpriteRenderer spriteRenderer;
	public Sprite downSprite;
    public Sprite toggleOnSprite;
    public Sprite upSprite;

    public int lastState;

    private void Reset()
    {
        source = GetComponent<Clickable>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void OnEnable () 
	{
		// With no upSprite assigned, the sprite shown at enable time becomes the up sprite.
		if (!upSprite)
			upSprite = spriteRenderer.sprite;
        UpdateSprite();
	}

	void Start ()
	{
		
		source.onDown.AddListener (UpdateSprite);
		source.onRelease.AddListener (UpdateSprite);
		source.onToggle.AddListener(UpdateSprite);
	}

	void OnDestroy ()
	{
		source.onDown.RemoveListener (UpdateSprite);
		source.onRelease.RemoveListener (UpdateSprite);
        source.onToggle.RemoveListener(UpdateSprite);
	}

	void UpdateSprite ()
	{
		spriteRenderer.sprite = upSprite;

        // Down takes priority over toggled on, and toggleOnSprite is used only when the Clickable
        // is a toggle switch.
        if (source.isDown)
		    spriteRenderer.sprite = downSprite;
        else if (source.isToggleSwitch && source.toggleOn)
            spriteRenderer.sprite = toggleOnSprite;
        else spriteRenderer.sprite = upSprite;
	}

	public void Shake ()
	{
	    // Shakes this object with the main camera's shake curve and a horizontal offset of 0.2.
	    this.Shake(GameScene.mainCamera.shakeStrengthCurve, new Vector2(0.2f, 0));
	}

}
