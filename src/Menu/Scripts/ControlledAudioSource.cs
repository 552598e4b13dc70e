/*
 * Each LateUpdate, keeps an audio object at localPosition relative to followTarget, or at
 * localPosition in world space without one, and destroys its GameObject when disabled or when a
 * non-looping source stops.
 */
using UnityEngine;

public class ControlledAudioSource : MonoBehaviour
{
	public AudioSource audioSource;

	public Transform followTarget;
	public Vector3 localPosition;

	// Use this for initialization
	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	void OnDisable()
	{
		Destroy(gameObject);
	}
		
	public void UpdateTransform()
	{
		if (followTarget)
		{
			transform.position = followTarget.TransformPoint(localPosition);
			transform.rotation = followTarget.rotation;
		}
		else
		{
			transform.position = localPosition;
		}
	}

	void LateUpdate()
	{
		UpdateTransform();

		if (!audioSource.isPlaying && !audioSource.loop)
		{
			Destroy(gameObject);
		}
	}
}
