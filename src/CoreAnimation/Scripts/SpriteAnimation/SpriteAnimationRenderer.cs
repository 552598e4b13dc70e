/*
 * Draws the sibling controller's frames onto up to four sprite renderers and reacts to the
 * controller's other events. Frame changes copy the compound sprite's main, shadow and overlay
 * pieces and play the frame's sound. Flip events mirror the object through its x scale, and move
 * events shift movementTarget by the frame's offset. A prefab start spawns a separate instance,
 * and the renderers stay blank while that instance exists. Handlers are attached in Awake and
 * detached in OnDestroy.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(SpriteAnimationControllerBase))]
public class SpriteAnimationRenderer : MonoBehaviour {

    [Header("Sprite Renderers")]
    public SpriteRenderer mainRenderer;             //shows the main sprite
    public SpriteRenderer shadowRenderer;           //renders the shadow sprite
    public SpriteRenderer shadow2Renderer;			// render's the flipped shadow, if flipShadow is set. 
	public SpriteRenderer pinRenderer;              //renders additional overlay 

    [Header("Display Settings")]
    public Transform movementTarget;                // game object to move, root is default
    public bool flipShadow;                        //if true, it will flip the shadow, instead of using the other shadow.  
    [SerializeField]
    private bool _isFlipped;                        //is the animation flipped
    [Range(0f,1f)]
    public float volume = 1f;                       //volume to play sounds

    public event System.Action<AnimationPrefabInstance> OnPrefabInstantiated;

    public SpriteAnimationControllerBase controller { get; private set; }
    public AnimationPrefabInstance activePrefabInstance { get; private set; }

    /// <summary>
    /// Picks the shadow sprite for shadowRenderer: with flipShadow off, the mirrored shadow is used
    /// when flipped, and with it on the choice is inverted; shadow2Renderer always gets the other
    /// one.
    /// </summary>
    private bool useMirroredShadow{
        get{ return (flipShadow) ? (!isFlipped) : isFlipped;}
    }

    public bool isFlipped
    {
        get
        {
            return _isFlipped;
        }
        set
        {
            _isFlipped = value;
            // Overwrites the whole local scale with plus or minus one on x, then redraws because
            // the shadow choice depends on the flip.
            transform.localScale = new Vector3((_isFlipped) ? -1 : 1, 1, 1);
            
            if(controller)
            {
                UpdateSprites(controller.currentFrame);
            }
        }
    }

    void Awake()
    {
        if(!movementTarget)
        {
            //default to root object
            movementTarget = transform.root;
        }
        if(!mainRenderer) mainRenderer = GetComponent<SpriteRenderer>();
        // Runs the setter on the serialized value so the scale matches it; controller is still
        // unset here, so no redraw happens yet.
        isFlipped = isFlipped;

        controller = GetComponent<SpriteAnimationControllerBase>();
        controller.OnFrameChanged += OnFrameChanged;
        controller.OnFlipDir += OnFlipDir;
        controller.OnPrefabStart += OnPrefabStart;
        controller.OnPrefabEnd += OnPrefabEnd;
        controller.OnMove += OnMove;
        UpdateSprites(null); //empty frame
    }

    void OnDestroy()
    {
        controller.OnFrameChanged -= OnFrameChanged;
        controller.OnFlipDir -= OnFlipDir;
        controller.OnPrefabStart -= OnPrefabStart;
        controller.OnPrefabEnd -= OnPrefabEnd;
        controller.OnMove -= OnMove;
    }

    void OnDisable()
    {
        // The null frame blanks the renderers only when UpdateSprites' validate condition holds;
        // an existing prefab instance is then destroyed.
        UpdateSprites(null); //empty frame
        if (activePrefabInstance)
        {
            OnPrefabEnd();
        }
    }

    void OnEnable()
    {
        UpdateSprites(controller.currentFrame);
        
        // Re-creates the prefab instance when the controller still reports one spawned but none
        // exists, such as after OnDisable destroyed it.
        if(controller.puppedSpawned && !activePrefabInstance)
        {
            OnPrefabStart();
        }
    }

    void OnFrameChanged(SpriteAnimationFrame frame)
    {
        UpdateSprites(frame);

        if(frame != null && frame.sound)
        {
            frame.sound.Play(gameObject, volume, 1);
        }
    }

    /// <summary>
    /// A frame with a compound sprite and no active prefab instance is drawn. Otherwise the
    /// renderers are blanked only when an instance exists, the component is disabled or inactive,
    /// or the frame lacks a compound sprite, so a null frame on an enabled, active renderer keeps
    /// the previous sprites.
    /// </summary>
    void UpdateSprites(SpriteAnimationFrame frame)
    {
        //no valid frame OR no valid sprite OR puppet
        if(frame == null || activePrefabInstance || frame.compoundSprite == null)
        {
            //validate:
            if(activePrefabInstance || (!enabled || !gameObject.activeInHierarchy) || (frame != null && frame.compoundSprite == null))
            {
                if(mainRenderer) mainRenderer.sprite = null;
                if(shadowRenderer) shadowRenderer.sprite = null;
                if(shadow2Renderer) shadow2Renderer.sprite = null;
                if(pinRenderer) pinRenderer.sprite = null;
            }
        }
        else
        {
			if( mainRenderer   ) mainRenderer  .sprite = frame.compoundSprite.sprite;
			if( shadowRenderer ) shadowRenderer.sprite = (useMirroredShadow ) ? frame.compoundSprite.shadowSpriteMirrored : frame.compoundSprite.shadowSprite;
			if( shadow2Renderer) shadow2Renderer.sprite= (!useMirroredShadow) ? frame.compoundSprite.shadowSpriteMirrored : frame.compoundSprite.shadowSprite;
			if( pinRenderer    ) pinRenderer   .sprite = frame.compoundSprite.additionalSprite;
        }

    }

    void OnFlipDir()
    {
        isFlipped = !isFlipped;
    }

    void OnPrefabStart()
    {
        if(activePrefabInstance)
        {
            Debug.LogError("puppet already exists...");
        }
        // Spawns at this object's pose as a sibling under the same parent, mirrored like this
        // object; the prefab must carry an AnimationPrefabInstance or an exception is thrown.
        var puppetObj = Instantiate(controller.currentAnim.prefab, transform.position, transform.rotation);
        puppetObj.transform.parent = transform.parent;
        puppetObj.transform.localScale = new Vector3((isFlipped) ? -1 : 1, 1, 1);
        activePrefabInstance = puppetObj.GetComponent<AnimationPrefabInstance>();
        
        if(!activePrefabInstance)
        {
            throw new UnityException("'Puppet' script not found on object '" + puppetObj.name + "'");
        }

        activePrefabInstance.onFinish.AddListener(() => {
            //when puppet is finished, call end on SAC, so it can continue
            controller.FinishPuppet();
        });

        // With the instance now active, this call blanks every renderer so only the spawned prefab
        // shows.
        UpdateSprites(controller.currentFrame);

        if (OnPrefabInstantiated != null) OnPrefabInstantiated(activePrefabInstance);
    }

    void OnPrefabEnd()
    {
        // Expects an active instance; OnDisable checks for one before calling.
        Destroy(activePrefabInstance.gameObject);
        activePrefabInstance = null;
    }


    void OnMove(SpriteAnimationFrame frame)
    {
        // Offsets are converted from animation pixels with the sprite's pixelsPerUnit, x is
        // negated when flipped so movement follows the facing, and z is unchanged.
        if(!frame.compoundSprite)
        {
            return; //not defined
        }
        movementTarget.position += new Vector3(
            TransformUtils.AnimationPixelsToWorld(frame.offset.x, frame.compoundSprite.sprite.pixelsPerUnit) * ((isFlipped) ? -1 : 1),
            TransformUtils.AnimationPixelsToWorld(frame.offset.y, frame.compoundSprite.sprite.pixelsPerUnit), 0);  
    }
}
