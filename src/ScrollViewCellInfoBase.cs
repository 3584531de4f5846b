/*
 * The base for the data side of a pooled scroll view cell. It keeps the data item, the prefab and
 * a position, and it is bound to a live cell only while one is assigned. BindCell takes the cell,
 * lets the subclass fill it through SetVisuals and then places it. Unbind resets the cell and
 * releases it. While unbound, extents are measured from the prefab's component.
 */
using System;
using UnityEngine;

public abstract class ScrollViewCellInfoBase<TData, TCell> : IScrollViewCellInfo
	where TData : class
	where TCell : MonoBehaviour, IScrollViewCell
{
	Vector3 _localPosition;

	protected TData mCellData;

	readonly TCell _cellPrefab;
	protected TCell mCellInstance;
	Transform _cellTransform;

	protected ScrollViewCellInfoBase(Transform prefab, TData data)
	{
		cellPrefab = prefab;
		// The prefab must carry a TCell component. Its extents stand in for the cell's size until
		// a cell is bound.
		_cellPrefab = cellPrefab.GetComponent<TCell>();
		mCellData = data;
	}

	public virtual Vector3 extents
	{
		get { return mCellView.extents; }
	}

	public Transform cellPrefab { get; private set; }

	public Type cellType
	{
		get { return typeof(TCell); }
	}

	public bool isBound
	{
		get { return mCellInstance != null; }
	}

	public Vector3 localPosition
	{
		get { return _localPosition; }
		set
		{
			_localPosition = value;
			// While unbound, only the stored value changes; BindCell applies it later.
			if (isBound)
			{
				cellTransform.localPosition = _localPosition;
			}
		}
	}

	public void Unbind()
	{
		if (mCellInstance != null)
		{
			mCellInstance.ResetVisuals();
			mCellInstance = null;
		}
		_cellTransform = null;
	}

	public void BindCell(Transform cellTrans)
	{
		mCellInstance = cellTrans.GetComponent<TCell>();
		SetVisuals(mCellInstance);

		_cellTransform = cellTrans;
		_cellTransform.localPosition = localPosition;
	}

	public object cellData
	{
		get { return mCellData; }
	}

	public TCell mCellView
	{
		get { return mCellInstance ?? _cellPrefab; }
	}

	public Transform cellTransform
	{
		get { return _cellTransform; }
	}

	protected abstract void SetVisuals(TCell cell);

	public virtual bool IsContainedIn(Bounds bounds)
	{
		// The cell counts as inside if either corner, position plus extents or position minus
		// extents, lies within the bounds. A cell at y=0 with a half-height of 20 is inside when
		// y=20 or y=-20 is within the bounds.
		return bounds.Contains(localPosition + extents) || bounds.Contains(localPosition - extents);
	}
}
