/*
 * Asset describing how a sound is played: its clips and how one is chosen, volume and pitch
 * ranges, 3D distances, rapid-play throttling, fades, mixer group and listener. Each Play call
 * goes to a SoundDefinitionPlayer that is created lazily, one per definition, under a shared
 * "__SOUNDPLAYERS" object. That player picks the clip and starts a pooled SoundInstance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu]
public class SoundDefinition : ScriptableObject
{
	public enum SelectMode
	{
		Random,
		InOrder
	}

	public List<AudioClip> clips;

	public bool randomVolume;

	public float volume;

	/// <summary>
	/// minVolume and maxVolume bound the range SoundInstance maps a normalized 0..1 volume onto:
	/// with 0.2 and 0.8, a normalized 0.5 gives 0.5.
	/// </summary>
	[Range(0f, 1f)]
	public float minVolume;

	[Range(0f, 1f)]
	public float maxVolume = 1f;

	public bool randomPitch;

	[Range(0f, 5f)]
	public float minPitch = 1f;

	[Range(0f, 5f)]
	public float maxPitch = 1f;

	[Range(0f, 1f)]
	public float spatialBlend = 1f;

	public float minDistance = 50f;

	public float maxDistance = 400f;

	/// <summary>
	/// Plays closer than this many seconds to the last counted play are throttled by
	/// SoundDefinitionPlayer.
	/// </summary>
	public float minTimeDelay;

	/// <summary>
	/// Number of extra plays allowed inside the minTimeDelay window; with 0, every play inside the
	/// window is rejected.
	/// </summary>
	public int playCountBetweenMinTimeDelaySteps;

	public bool loop;

	public SelectMode selectMode;

	public AudioMixerGroup mixerGroup;

	public float fadeInTime;

	public float fadeOutTime;

	/// <summary>
	/// Index into VirtualAudioListener's transform list; an out-of-range id makes SoundInstance
	/// throw when positioning.
	/// </summary>
	public int listenerId;

	private static GameObject _container;

	private SoundDefinitionPlayer _playerInstance;

	public static GameObject container
	{
		get
		{
			if (!_container)
			{
				_container = new GameObject("__SOUNDPLAYERS");
			}
			return _container;
		}
	}

	private SoundDefinitionPlayer playerInstance
	{
		get
		{
			// Unity's null check also catches a destroyed player, for example after a scene
			// change, and builds a new one.
			if (!_playerInstance)
			{
				GameObject gameObject = new GameObject("Sound: " + base.name);
				gameObject.transform.parent = container.transform;
				_playerInstance = gameObject.AddComponent<SoundDefinitionPlayer>();
				_playerInstance.definition = this;
			}
			return _playerInstance;
		}
	}

	public SoundInstance PlayFollowing(GameObject owner, float volume = 1f, float pitch = 1f)
	{
		// Passes followOwner as true, so the sound keeps tracking the owner as it moves.
		return playerInstance.Play(owner, owner.transform.position, volume, pitch, true);
	}

	public SoundInstance Play(GameObject owner, float volume = 1f, float pitch = 1f)
	{
		return playerInstance.Play(owner, owner.transform.position, volume, pitch);
	}

	public SoundInstance Play(GameObject owner, Vector3 position, float volume = 1f, float pitch = 1f)
	{
		return playerInstance.Play(owner, position, volume, pitch);
	}
}
