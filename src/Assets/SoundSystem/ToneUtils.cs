/*
 * Helpers over the TonePitch enum: octave comparison, random choice and stepping to the next
 * pitch.
 */
using System;
using UnityEngine;

public static class ToneUtils
{
	private static Array enumValues = null;

	public static bool IsSameOrOctave(TonePitch pitch1, TonePitch pitch2)
	{
		// Numeric values differing by a multiple of 12 match, for example 3 and 15, or equal
		// values.
		return Mathf.Abs((int)pitch1 - (int)pitch2) % 12 == 0;
	}

	public static TonePitch GetRandomPitch()
	{
		if (enumValues == null)
		{
			enumValues = Enum.GetValues(typeof(TonePitch));
		}
		return (TonePitch)enumValues.GetValue(UnityEngine.Random.Range(0, enumValues.Length));
	}

	public static TonePitch GetNextPitch(TonePitch tonePitch)
	{
		// Values from 23 upward wrap to A1.
		if ((int)tonePitch < 23)
		{
			return tonePitch + 1;
		}
		return TonePitch.A1;
	}
}
