/*
 * Plays a clip on a new temporary GameObject under a shared container that survives scene loads.
 * It configures the AudioSource, then adds a ControlledAudioSource that places it, follows the
 * given object and destroys it once playback ends.
 */
using UnityEngine;

public static class AudioUtils
{
	private static GameObject _container;

	public static GameObject container
	{
		get
		{
			// Unity's null check also recreates the container if it was destroyed.
			if (!_container)
			{
				_container = new GameObject("__SOUNDS");
				GameObject.DontDestroyOnLoad(_container);
			}
			return _container;

		}
	}

	public static AudioSource PlayClip(AudioClip clip, float volume = 1f,
		GameObject attachToObject = null,
		Vector3? localPosition = null,
		float pitch = 1f,
		bool loop = false,
		float spatialBlend = 1f,
		bool persistent = false)
	{
		var obj = new GameObject(string.Format("Temp Audio ({0})",clip.name));
		obj.transform.parent = container.transform;
		var source = obj.AddComponent<AudioSource>();
		source.clip = clip;
		source.spatialBlend = spatialBlend;
		source.spread = 0f;
		source.dopplerLevel = 0f;
		source.pitch = pitch;
		source.volume = volume;
		source.loop = loop;
		source.Play();

		var controlled = obj.AddComponent<ControlledAudioSource>();
		controlled.followTarget = attachToObject ? attachToObject.transform : null;
		// Without an object to follow, localPosition is used as a world position.
		controlled.localPosition = (!localPosition.HasValue) ? Vector3.zero : localPosition.Value;
		controlled.UpdateTransform();
		if (persistent)
		{
			GameObject.DontDestroyOnLoad(obj);
		}
		return controlled.audioSource;
	}
}
