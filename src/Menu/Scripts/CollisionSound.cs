/*
 * Plays sound on 2D collisions, louder and higher for faster impacts.
 */
using UnityEngine;

public class CollisionSound : MonoBehaviour
{
	public SoundDefinition sound;

	public float speedThreshold = 1f;
	public float maxSpeed = 10f;

	public float minVolume = 0.5f;
	public float maxVolume = 1f;

	public float minPitch = 0.9f;
	public float maxPitch = 1.1f;

	// Use this for initialization
	void Start()
	{

	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.relativeVelocity.magnitude < speedThreshold)
		{
			return;
		}
		// Speed between speedThreshold and maxSpeed maps linearly onto volume and pitch, clamped
		// at maxSpeed; with the defaults, speed 5.5 gives pct 0.5, volume 0.75 and pitch 1.0.
		var pct = Mathf.InverseLerp(speedThreshold, maxSpeed, collision.relativeVelocity.magnitude);
		var vol = Mathf.Lerp(minVolume, maxVolume, pct);
		var pitch = Mathf.Lerp(minPitch, maxPitch, pct);
		sound.Play(gameObject, vol, pitch);

	}
}
