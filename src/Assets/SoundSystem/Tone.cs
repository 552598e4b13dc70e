/*
 * Serializable pair linking a pitch to the sound definition that plays it.
 */
using System;
using UnityEngine;

[Serializable]
public class Tone
{
	public TonePitch tonePitch;

	public SoundDefinition sound;
}
