using UnityEngine;

/// <summary>
/// Data-side record of one entry in a pooled scroll view: it keeps the entry's position and size
/// while no cell is bound, and binds to a pooled cell instance while the entry is in view.
/// </summary>
public interface IScrollViewCellInfo
{
	Vector3 extents { get; }

	/// <summary>
	/// The prefab cells for this entry are spawned from.
	/// </summary>
	Transform cellPrefab { get; }

	bool isBound { get; }

	/// <summary>
	/// Position of the entry's centre in the scroll view's local space.
	/// </summary>
	Vector3 localPosition { get; set; }

	/// <summary>
	/// The bound cell's transform, or null while unbound.
	/// </summary>
	Transform cellTransform { get; }

	void BindCell(Transform cellTrans);

	void Unbind();

	bool IsContainedIn(Bounds bounds);
}
