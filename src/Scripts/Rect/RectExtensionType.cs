using UnityEngine;

/// <summary>
/// Types of rect extension that can be used for height extension.
/// </summary>
public enum RectExtensionType {
	/// <summary>
	/// Above center.
	/// </summary>
	Above,
	/// <summary>
	/// Height inside.
	/// </summary>
	InsideHeight,
	/// <summary>
	/// Below center.
	/// </summary>
	Below,
	/// <summary>
	/// Right of center.
	/// </summary>
	RightOf,
	/// <summary>
	/// Left of center.
	/// </summary>
	LeftOf,
	/// <summary>
	/// Above center directly.
	/// </summary>
	AboveDirect,
	/// <summary>
	/// Below the center directly.
	/// </summary>
	BelowDirect,
	/// <summary>
	/// Right of the center directly.
	/// </summary>
	RightOfDirect,
	/// <summary>
	/// Left of center directly.
	/// </summary>
	LeftOfDirect,
	/// <summary>
	/// Above center and clamp on every screen overflow above.
	/// </summary>
	AboveAndOnScreen,
	/// <summary>
	/// Below center and clamp on every screen overflow below.
	/// </summary>
	BelowAndOnScreen,
	/// <summary>
	/// Right of center and clamp on every screen overflow right.
	/// </summary>
	RightAndOnScreen,
	/// <summary>
	/// Left of center and clamp on every screen overflow left.
	/// </summary>
	LeftAndOnScreen,
}
