/*
 * Asset listing tones; GetTone returns the first tone with the given pitch, or null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SoundScale : ScriptableObject
{
	public List<Tone> tones;

	public Tone GetTone(TonePitch pitch)
	{
		for (int i = 0; i < tones.Count; i++)
		{
			if (tones[i].tonePitch == pitch)
			{
				return tones[i];
			}
		}
		return null;
	}
}
