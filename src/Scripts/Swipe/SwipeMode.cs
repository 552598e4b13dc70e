using System;
using UnityEngine;

/// <summary>
///  Swipe move out options
/// </summary>
[Serializable]
public enum SwipeMode
{
	/// <summary>
	/// Move out menu when swipe out
	/// </summary>
	Out,
	/// <summary>
	/// Move out menu when swipe toggle 
	/// </summary>
	OutOrOver,
}
