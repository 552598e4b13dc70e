/*
 * Singleton on the real AudioListener holding the transforms sounds can be heard from. Awake
 * appends the real listener's own transform after any serialized entries.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class VirtualAudioListener : MonoBehaviour
{
	[SerializeField]
	private List<Transform> listenerTransforms = new List<Transform>();

	public static AudioListener realListener { get; private set; }

	public static VirtualAudioListener instance { get; private set; }

	private void Awake()
	{
		// A second copy removes only this component, so the first stays in charge.
		if (instance)
		{
			Debug.LogError("Virtual Audio Listener already exists");
			Object.Destroy(this);
			return;
		}
		instance = this;
		realListener = GetComponent<AudioListener>();
		listenerTransforms.Add(realListener.transform);
	}

	public Transform GetListenerTransform(int id)
	{
		// Out-of-range ids give null, which SoundInstance turns into an exception.
		if (id < 0 || id > listenerTransforms.Count - 1)
		{
			return null;
		}
		return listenerTransforms[id];
	}
}
