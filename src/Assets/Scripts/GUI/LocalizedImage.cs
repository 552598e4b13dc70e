/*
 * Swaps a Button's normal, highlighted and pressed sprites to match the current language. Awake
 * records the button's own sprites as the default set. Start applies the matching set and
 * subscribes to language changes, which reapply it. A language with no entry in overrideImageSets
 * falls back to the default set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LocalizedImage : MonoBehaviour
{
    [Serializable]
    public struct ImageSet
    {
        public string language;
        public Sprite spriteNormal;
        public Sprite spriteHighlighted;
        public Sprite spritePressed;
    }

    /// <summary>
    /// Filled in Awake from the button itself, so it holds the sprites set on the button, not
    /// values from the inspector.
    /// </summary>
    private ImageSet defaultImageSet;

    public List<ImageSet> overrideImageSets = new List<ImageSet>(); 

    private ImageSet currentImageSet;
    private Button buttonComponent;

    private void Awake()
    {
        buttonComponent = GetComponent<Button>();

        defaultImageSet.spriteNormal = buttonComponent.image.sprite;
        defaultImageSet.spritePressed = buttonComponent.spriteState.pressedSprite;
        defaultImageSet.spriteHighlighted = buttonComponent.spriteState.highlightedSprite;
    }

    private void Start()
    {
        UpdateImage();

        Localization.OnLanguageChange += Localization_OnLanguageChange;
    }

    private void OnDestroy()
    {
        Localization.OnLanguageChange -= Localization_OnLanguageChange;
    }

    private void Localization_OnLanguageChange()
    {
        UpdateImage();
    }

    private void UpdateImage()
    {
        currentImageSet = GetImageSet(Localization.currentLanguage);

        buttonComponent.image.sprite = currentImageSet.spriteNormal;
        // SpriteState is a struct, so the copy is changed and assigned back; changing
        // buttonComponent.spriteState in place would be lost.
        SpriteState buttonSpriteState = buttonComponent.spriteState;
        buttonSpriteState.highlightedSprite = currentImageSet.spriteHighlighted;
        buttonSpriteState.pressedSprite = currentImageSet.spritePressed;
        buttonComponent.spriteState = buttonSpriteState;
    }

    /// <summary>
    /// Compares with Localization.currentLanguage rather than the parameter. The first matching
    /// entry wins, so a duplicate language entry later in the list is never used.
    /// </summary>
    private ImageSet GetImageSet(string language)
    {
        for (int i = 0; i < overrideImageSets.Count; i++)
        {
            if (Localization.currentLanguage == overrideImageSets[i].language)
                return overrideImageSets[i];
        }

        return defaultImageSet;
    }
}
