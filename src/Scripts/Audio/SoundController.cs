using UnityEngine;

public enum AtmoType { Inside, Outside, Night, Birds, None, Upside }

/// The type of tone pitches to use with tones. An x after a letter indicates a sharp.
public enum TonePitch {
	/// <summary>
	/// Members run in semitone steps from A1 to A3, so their values are 0 to 24.
	/// </summary>
	A1, Bb1, B1, C2, Cx2, D2, Dx2, E2, F2, Fx2, G2, Gx2, A2, Bb2, B2, C3, Cx3, D3, Dx3, E3, F3, Fx3, G3, Gx3, A3
}
