/*
 * Starts a following sound on enable and stops it on disable, unless the pooled instance was
 * already returned or reused for another owner.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour
{
	public SoundDefinition soundDefinition;

	[Range(0f, 1f)]
	public float startVolume = 1f;

	[Range(0f, 1f)]
	public float startPitch = 1f;

	internal SoundInstance instance;

	private void OnEnable()
	{
		instance = soundDefinition.PlayFollowing(base.gameObject, startVolume, startPitch);
	}

	private void OnDisable()
	{
		if (instance && instance.gameObject.activeSelf && instance.owner == transform)
		{
			instance.StopAndDestroy();
		}
	}
}
