/// <summary>
/// Horizontal direction.
/// </summary>
public enum Direction
{
	None = 0,
	Right = 1,
	/// <summary>
	/// The values double as signs: Left gives -1, None zeroes a product.
	/// </summary>
	Left = -1,
}
