/*
 * Per-definition player that throttles rapid plays, picks the next clip, then takes a pooled
 * SoundInstance from SoundInstanceManager and initializes it with the stagger delay it computed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundDefinitionPlayer : MonoBehaviour
{
	public SoundDefinition definition;

	public static bool isAudioEnabled = true;

	private List<AudioClip> clipPool = new List<AudioClip>();

	private AudioClip lastPlayedClip;

	private float lastPlayTime = -999f;

	private int playCountBetweenMinTimeDelaySteps;

	public SoundInstance Play(GameObject owner, Vector3 position, float normalizedVolume = 1f, float normalizedPitch = 1f, bool followOwner = false)
	{
		if (!isAudioEnabled)
		{
			return null;
		}
		// Only plays outside the window refresh lastPlayTime. With minTimeDelay 0.2 and a count of
		// 2: a play at t=0 starts the window, t=0.05 gets delay 0.1, t=0.1 gets delay 0.2, t=0.15
		// returns null, and t=0.25 resets with no delay.
		bool withinMinTimeDelay = Time.realtimeSinceStartup - lastPlayTime < definition.minTimeDelay;
		if (withinMinTimeDelay)
		{
			if (playCountBetweenMinTimeDelaySteps >= definition.playCountBetweenMinTimeDelaySteps)
			{
				return null;
			}
			playCountBetweenMinTimeDelaySteps++;
		}
		else
		{
			playCountBetweenMinTimeDelaySteps = 0;
		}
		AudioClip audioClip = null;
		if (definition.selectMode == SoundDefinition.SelectMode.Random)
		{
			// Draws without replacement: the pool is refilled only when empty, so each clip plays
			// once before any repeats.
			if (clipPool.Count == 0)
			{
				clipPool.AddRange(definition.clips);
			}
			int index = Random.Range(0, clipPool.Count);
			audioClip = clipPool[index];
			clipPool.RemoveAt(index);
			lastPlayedClip = audioClip;
		}
		else if (definition.selectMode == SoundDefinition.SelectMode.InOrder)
		{
			// IndexOf gives -1 when lastPlayedClip is null or not in the list, so playback starts
			// at the first clip; after the last clip it wraps to the first.
			int nextIndex = definition.clips.IndexOf(lastPlayedClip) + 1;
			if (nextIndex >= definition.clips.Count)
			{
				nextIndex = 0;
			}
			audioClip = definition.clips[nextIndex];
			lastPlayedClip = audioClip;
		}
		// The count is always at least 1 inside the window, so the delay grows in equal steps up
		// to minTimeDelay.
		float delay = withinMinTimeDelay ? ((float)playCountBetweenMinTimeDelaySteps / definition.playCountBetweenMinTimeDelaySteps * definition.minTimeDelay) : 0f;
		SoundInstance soundInstance = SoundInstanceManager.instance.Create();
		soundInstance.Init(definition, owner, audioClip, position, normalizedVolume, normalizedPitch, followOwner, delay);
		if (!withinMinTimeDelay)
		{
			lastPlayTime = Time.realtimeSinceStartup;
		}
		return soundInstance;
	}
}
