using UnityEngine;

/// <summary>
/// A pooled cell a scroll view cell info binds to.
/// </summary>
public interface IScrollViewCell
{
	/// <summary>
	/// Half the cell's size, measured from its centre.
	/// </summary>
	Vector3 extents { get; }

	/// <summary>
	/// Clears what a bind set, before the cell goes back to its pool.
	/// </summary>
	void ResetVisuals();
}
