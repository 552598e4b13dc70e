/*
 * Drives a scene object through the queued sprite animation controller and renderer found in its
 * children. Awake looks both up, OnEnable subscribes to the frame tick and to controller events,
 * and each tick advances the animation or destroys an object that has gone off screen. Properties
 * turn the renderer's flip flag into a facing direction and work out the screen rect, visibility
 * and the facing after all queued animations have played. The action methods forward to the
 * controller, and world offsets are mirrored on x when the object is flipped.
 */
using UnityEngine;
using System;

public class InteractiveObject : MonoBehaviour
{
	public bool destroyWhenInvisible = false;
	public bool destroyAfterQueueEnd = false;
	internal SpriteAnimationControllerQueued animationController;
	internal SpriteAnimationRenderer animationRenderer;
	public Vector3 cameraFollowOffset = Vector3.zero;

	/// <summary>
	/// Uses the bounds renderers of an active prefab instance when one exists, otherwise the main
	/// renderer.
	/// </summary>
	public Rect screenRect
	{
		get
		{
			if (animationRenderer.activePrefabInstance)
			{
				return SpriteUtils.GetScreenRect(animationRenderer.activePrefabInstance.spriteRenderersForBounds, Camera.main);
			}
			else
			{
				return SpriteUtils.GetScreenRect(animationRenderer.mainRenderer, Camera.main);
			}
		}
	}

	public bool isFlipped
	{
		get
		{
			return animationRenderer.isFlipped;
		}
		set
		{
			animationRenderer.isFlipped = value;
		}
	}

	public bool isVisible
	{
		get
		{
			// Visible only if the main sprite is visible and, when a shadow renderer exists, the
			// shadow is too.
			return SpriteUtils.IsPixelRectVisible(SpriteUtils.GetScreenRect(animationRenderer.mainRenderer, Camera.main), Screen.width, Screen.height) && (!animationRenderer.shadowRenderer || SpriteUtils.IsPixelRectVisible(SpriteUtils.GetScreenRect(animationRenderer.shadowRenderer, Camera.main), Screen.width, Screen.height));
		}
	}

	public Direction lookDir
	{
		get
		{
			// An unflipped sprite faces left; a flipped one faces right.
			return animationRenderer.isFlipped ? Direction.Right : Direction.Left;
		}
		set
		{
			animationRenderer.isFlipped = (value == Direction.Right);
		}
	}

	public Direction backDir
	{
		get
		{
			return lookDir == Direction.Right ? Direction.Left : Direction.Right;
		}
	}

	public Vector3 lookDirVector
	{
		get
		{
			if (lookDir == Direction.Right)
			{
				return Vector3.right;
			}
			return Vector3.left;
		}
	}

	public int sortingOrder
	{
		get
		{
			// The getter reads one renderer, including inactive ones, while the setter writes only
			// to the active child renderers returned by GetComponentsInChildren.
			return gameObject.GetComponentInChildrenIncludeInactive<SpriteRenderer>().sortingOrder;
		}
		set
		{
			SpriteRenderer[] sRenderers = this.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < sRenderers.Length; i++)
			{
				sRenderers[i].sortingOrder = value;
			}
		}
	}

	#region Action related
	/// <summary>
	/// Counts only waiting animations; a currently playing one does not make the object busy.
	/// </summary>
	public bool IsBusy
	{
		get
		{
			if (this.animationController.animQueue.Count > 0)
				return true;
			return false;
		}
	}

	public string currentAction
	{
		get
		{
			if (this.animationController && this.animationController.currentAnim)
			{
				return this.animationController.currentAnim.cachedName;
			}
			else
			{
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Name of the last queued animation, falling back to the current one, then to an empty string.
	/// </summary>
	public string queueEndAction
	{
		get
		{
			if (this.animationController.animQueue.Count > 0)
			{
				return this.animationController.animQueue[this.animationController.animQueue.Count - 1];
			}
			else if (this.animationController.currentAnim)
			{
				return this.animationController.currentAnim.cachedName;
			}
			else
			{
				return string.Empty;
			}
		}
	}

	public Direction queueEndLookDir
	{
		get
		{
			// Each animation with flipDirectionAtEnd toggles the result, e.g. a flipping current
			// animation plus one flipping queued animation cancel out and give lookDir.
			bool flip = false;

			if (this.animationController.currentAnim && this.animationController.currentAnim.flipDirectionAtEnd)
			{
				flip = !flip;
			}
			for (int i = 0; i < this.animationController.animQueue.Count; i++)
			{
				if (GameScene.animationManager.GetAnimationByName(this.animationController.animQueue[i]).flipDirectionAtEnd)
				{
					flip = !flip;
				}
			}
			if (flip)
				return backDir;
			else
				return lookDir;
		}
	}
	#endregion

	#region Element processing
	/// <summary>
	/// Must run before OnEnable, which subscribes to events on animationController.
	/// </summary>
	protected virtual void Awake()
	{
		animationRenderer = this.GetComponentInChildren<SpriteAnimationRenderer>();
		animationController = this.GetComponentInChildren<SpriteAnimationControllerQueued>();
	}

	protected virtual void Start()
	{
	}

	protected virtual void LateUpdate()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	protected virtual void OnEnable()
	{
		FrameTickManager.OnFrameTick += OnFrameTick;
		animationController.OnAnimationEvent += OnAnimationEvent;
		animationController.OnAnimationFinished += OnAnimationFinished;
	}

	protected virtual void OnDisable()
	{
		FrameTickManager.OnFrameTick -= OnFrameTick;
		animationController.OnAnimationEvent -= OnAnimationEvent;
		animationController.OnAnimationFinished -= OnAnimationFinished;
	}
	
	protected virtual void OnAnimationEvent(string eventName)
	{
		if (eventName == "invert")
		{
			GameScene.mainCamera.Invert();
		}
	}

	void OnAnimationFinished(string anim)
	{
		// Destroys the object once its last animation finishes with nothing left in the queue.
		if (destroyAfterQueueEnd && !animationController.HasAnimationsInQueue())
		{
			Destroy(this.gameObject);
		}
	}

	void OnFrameTick()
	{
		// The tick event is static, so disabled or inactive objects have to filter themselves out.
		if (!enabled || !gameObject.activeInHierarchy)
			return;

		if (!isVisible && destroyWhenInvisible)
		{
			// Destroy takes effect at the end of the frame, so the animation is still advanced on
			// this tick.
			Destroy(this.gameObject);
		}

		animationController.UpdateAnimation();
	}

	public void StartActionImmediately(string animName)
	{
		this.animationController.PlayImmediately(animName);
	}

	public void StartActionImmediately(string animName, Action onFinish)
	{
		this.animationController.PlayImmediately(animName, onFinish);
	}

	public void QueueAction(string animName)
	{
		this.animationController.AddToQueue(animName);
	}

	public void QueueAction(string animName, Action onFinish)
	{
		this.animationController.AddToQueue(animName, onFinish);
	}

	public void ClearQueue()
	{
		this.animationController.ClearQueue();
	}

	public Vector3 GetQueuedAnimWorldOffset()
	{
		Vector2 offset = animationController.GetQueuedAnimWorldOffset();
		// Horizontal offset is mirrored when the sprite is flipped.
		return new Vector2(offset.x * (isFlipped ? -1 : 1), offset.y);
	}

	/// <summary>
	/// Sums the world offsets of the named animations in order, then mirrors x like
	/// GetQueuedAnimWorldOffset.
	/// </summary>
	public Vector3 GetAnimWorldOffset(params string[] animNames)
	{
		Vector3 offset = Vector3.zero;
		for (int i = 0; i < animNames.Length; i++)
		{
			offset += SpriteUtils.GetAddedWorldOffsets(GameScene.animationManager.GetAnimationByName(animNames[i]));
		}
		return new Vector2(offset.x * (isFlipped ? -1 : 1), offset.y);
	}
	#endregion
}
