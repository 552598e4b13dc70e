/*
 * Pooled wrapper around an AudioSource. Init configures the source from a definition and starts
 * it. LateUpdate then repositions it each frame relative to its virtual listener, and calls
 * StopAndDestroy once playback ends or a tied owner goes inactive. Volume fades are LeanTween
 * tweens on this GameObject. isDestroying blocks further fades and repeated destruction until
 * ResetForPooling clears it for reuse.
 */
using UnityEngine;

public class SoundInstance : MonoBehaviour, IPoolReturnHandler
{
	public bool keepAliveWhenPaused;

	public SoundDefinition definition;

	public Transform owner;

	public bool followOwner;

	/// <summary>
	/// Owner-local when followOwner is set, otherwise a world position, as stored by Init.
	/// </summary>
	public Vector3 localPosition;

	private bool isDestroying;

	/// <summary>
	/// Init overwrites this with definition.loop, so only looping sounds end with their owner.
	/// </summary>
	public bool destroyWhenOwnerInactiveOrDestroyed = true;

	public AudioSource audioSource { get; private set; }

	/// <summary>
	/// Maps 0..1 onto minPitch..maxPitch: with 0.8 and 1.2, 0.5 gives pitch 1.0; the getter clamps
	/// values outside the range to 0 or 1.
	/// </summary>
	public float normalizedPitch
	{
		get
		{
			return Mathf.InverseLerp(definition.minPitch, definition.maxPitch, audioSource.pitch);
		}
		set
		{
			audioSource.pitch = Mathf.Lerp(definition.minPitch, definition.maxPitch, value);
		}
	}

	public float normalizedVolume
	{
		get
		{
			return Mathf.InverseLerp(definition.minVolume, definition.maxVolume, audioSource.volume);
		}
		set
		{
			audioSource.volume = Mathf.Lerp(definition.minVolume, definition.maxVolume, value);
		}
	}

	public Vector3 position
	{
		get
		{
			return owner.TransformPoint(localPosition);
		}
		set
		{
			localPosition = owner.InverseTransformPoint(value);
		}
	}

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void LateUpdate()
	{
		bool finishedPlaying = !audioSource.isPlaying && !keepAliveWhenPaused;
		bool ownerGone = destroyWhenOwnerInactiveOrDestroyed && (!owner || !owner.gameObject.activeInHierarchy);
		// Skipping while isDestroying keeps a running fade-out from being restarted every frame.
		if ((finishedPlaying || ownerGone) && !isDestroying)
		{
			StopAndDestroy(-1f);
			return;
		}
		UpdateTransform();
	}

	public void Init(SoundDefinition definition, GameObject owner, AudioClip clip, Vector3 position, float normalizedVolume, float normalizedPitch, bool followOwner, float delay)
	{
		this.owner = owner.transform;
		this.definition = definition;
		this.followOwner = followOwner;
		// A sound that follows its owner stores an owner-local offset, so later owner movement
		// carries it along.
		localPosition = followOwner ? this.owner.InverseTransformPoint(position) : position;
		destroyWhenOwnerInactiveOrDestroyed = definition.loop;
		// randomVolume takes precedence over both the fade-in and the requested volume; a fade-in
		// starts at 0 and tweens up to the requested value.
		if (definition.randomVolume)
		{
			this.normalizedVolume = Random.Range(0f, 1f);
		}
		else if (definition.fadeInTime > 0f)
		{
			this.normalizedVolume = 0f;
			FadeToNormalized(normalizedVolume, definition.fadeInTime);
		}
		else
		{
			this.normalizedVolume = normalizedVolume;
		}
		if (definition.randomPitch)
		{
			this.normalizedPitch = Random.Range(0f, 1f);
		}
		else
		{
			this.normalizedPitch = normalizedPitch;
		}
		audioSource.playOnAwake = false;
		audioSource.clip = clip;
		audioSource.spread = 0f;
		audioSource.dopplerLevel = 0f;
		audioSource.spatialBlend = definition.spatialBlend;
		audioSource.loop = definition.loop;
		// Linear rolloff fades the sound from full at minDistance to silent at maxDistance.
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		audioSource.minDistance = definition.minDistance;
		audioSource.maxDistance = definition.maxDistance;
		audioSource.outputAudioMixerGroup = definition.mixerGroup;
		UpdateTransform();
		// A delay of 0, used for plays outside the throttle window, plays at once.
		if (delay > Mathf.Epsilon)
		{
			audioSource.PlayDelayed(delay);
		}
		else
		{
			audioSource.Play();
		}
	}

	public void UpdateTransform()
	{
		if (!owner)
		{
			return;
		}
		Vector3 position;
		if (followOwner)
		{
			position = owner.TransformPoint(localPosition);
		}
		else
		{
			position = localPosition;
		}
		// Re-expresses the sound's position relative to the virtual listener, then places it at
		// the same offset from the real AudioListener. With the virtual listener at (10,0,0),
		// unrotated and unscaled, a sound at (12,0,0) lands 2 units along x from the real
		// listener.
		Transform listenerTransform = VirtualAudioListener.instance.GetListenerTransform(definition.listenerId);
		if (listenerTransform == null)
		{
			throw new UnityException("No listener found with id " + definition.listenerId);
		}
		base.transform.position = VirtualAudioListener.realListener.transform.TransformPoint(listenerTransform.InverseTransformPoint(position));
	}

	public void StopAndDestroy(float fadeOutTime = -1f)
	{
		if (isDestroying)
		{
			return;
		}
		// A negative argument means use the definition's fadeOutTime.
		if (fadeOutTime < 0f)
		{
			fadeOutTime = definition.fadeOutTime;
		}
		if (fadeOutTime > 0f)
		{
			// The fade is created before isDestroying is set, because FadeToNormalized returns
			// null once that flag is true.
			FadeToNormalized(0f, fadeOutTime).setOnComplete(DestroyMe);
			isDestroying = true;
		}
		else
		{
			// Cancelling any fade-in tween keeps it from writing volume into an object that
			// returns to the pool.
			LeanTween.cancel(base.gameObject);
			DestroyMe();
		}
	}

	private void DestroyMe()
	{
		SoundInstanceManager.instance.Destroy(this);
	}

	public LTDescr FadeToNormalized(float targetNormalizedVolume, float time = 0.5f)
	{
		if (isDestroying)
		{
			return null;
		}
		// Cancels every tween on this object, so a new fade replaces an unfinished one rather than
		// fighting it.
		LeanTween.cancel(base.gameObject);
		return LeanTween.value(base.gameObject, normalizedVolume, targetNormalizedVolume, time).setOnUpdate(delegate(float value)
		{
			normalizedVolume = value;
		}).setEase(LeanTweenType.easeInOutCubic)
			.setUseEstimatedTime(true);
	}

	/// <summary>
	/// Clears the per-use flags and rewinds playback, so a reused instance starts fresh.
	/// </summary>
	public void ResetForPooling()
	{
		keepAliveWhenPaused = false;
		isDestroying = false;
		audioSource.time = 0f;
	}
}
