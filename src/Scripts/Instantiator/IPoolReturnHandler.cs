using UnityEngine;

/// <summary>
/// Implement this to clear per-use state before the object returns to a pool.
/// </summary>
public interface IPoolReturnHandler {
	/// Called when object is just on the bubble for pooling.
	void ResetForPooling();
}
