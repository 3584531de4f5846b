using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Scroll view over a collection of cell infos that only has cells for the entries in view. The
/// infos are laid out by position; an info whose extents reach into the panel's clip area is
/// bound to a cell spawned from its prefab under this object, and the cell goes back to the pool
/// once the info leaves the area or the collection. The collection is polled each frame: a reset
/// relays everything out from the pivot, a modification updates positions in place.
/// </summary>
public abstract class PooledScrollViewBase<T> : UIScrollView where T : class, IScrollViewCellInfo
{
	/// <summary>
	/// Depth of the visible area; entries are flat, so any z counts as inside.
	/// </summary>
	const float ViewDepth = 10000f;

	/// <summary>
	/// Cells are spawned from and returned to this pool; without one, the pool on this object is
	/// used, or one is added.
	/// </summary>
	public SpawnPool cellPool;

	/// <summary>
	/// x shifts entries sideways, y is the gap between entries.
	/// </summary>
	public Vector2 cellPadding = Vector2.zero;

	IPooledScrollViewCellInifoCollection<T> _data;
	readonly List<T> _boundInfos = new List<T>();
	readonly List<T> _visibleInfos = new List<T>();
	readonly HashSet<T> _visibleSet = new HashSet<T>();
	bool _isInitialized;
	Vector3 _lastLocalPosition;

	#region Properties

	/// <summary>
	/// Setting another collection returns all cells of the old one and lays out the new one.
	/// </summary>
	public IPooledScrollViewCellInifoCollection<T> data
	{
		get { return _data; }
		set
		{
			if (_data == value)
			{
				return;
			}

			UnbindAll();
			_data = value;
			reposition = true;
		}
	}

	/// <summary>
	/// Set to relay the entries out from the pivot on the next update.
	/// </summary>
	public bool reposition { get; set; }

	#endregion

	#region Public Methods

	public void AddCell(T cellInfo)
	{
		TryInit();
		_data.Add(cellInfo);
	}

	#endregion

	#region Overridable

	/// <summary>
	/// Runs once, at the first enable or start, before any layout.
	/// </summary>
	protected virtual void OnInit() {}

	/// <summary>
	/// Lays the entries out in display order, stacked from the origin: upwards for a bottom
	/// pivot, downwards otherwise.
	/// </summary>
	protected virtual void UpdateCellPositions()
	{
		if (_data == null)
		{
			return;
		}

		var upwards = contentPivot == UIWidget.Pivot.Bottom || contentPivot == UIWidget.Pivot.BottomLeft
			|| contentPivot == UIWidget.Pivot.BottomRight;
		var offset = Vector3.zero;

		foreach (var info in _data.values)
		{
			var extents = info.extents;
			if (upwards)
			{
				info.localPosition = offset + new Vector3(cellPadding.x, extents.y);
				offset += new Vector3(0f, (2f * extents.y) + cellPadding.y);
			}
			else
			{
				info.localPosition = offset + new Vector3(cellPadding.x, -extents.y);
				offset -= new Vector3(0f, (2f * extents.y) + cellPadding.y);
			}
		}
	}

	/// <summary>
	/// After a modification: positions are updated and cells rebound where the view stands.
	/// </summary>
	protected virtual void OnUpdateCellPositions()
	{
		UpdateCellPositions();
		InvalidateBounds();
		UpdateVisibleCellData();
	}

	/// <summary>
	/// After a reset: the entries are laid out again and the view is moved back to the pivot. The
	/// content is measured from the bound cells, so the first entry's cell (where the list starts)
	/// is bound before the move, even when the view stood beyond the new list.
	/// </summary>
	protected virtual void OnResetCellPositions()
	{
		ResetPosition();
		UpdateCellPositions();
		InvalidateBounds();
		UpdateVisibleCellData();
		var first = _data.values.FirstOrDefault();
		if (first != null && !first.isBound)
		{
			BindCell(first);
		}
		ResetPosition();
		UpdateVisibleCellData();
	}

	protected virtual void Start()
	{
		TryInit();
	}

	/// <summary>
	/// Every enable lays the entries out again, since the collection may have changed unseen.
	/// </summary>
	protected virtual void OnEnable()
	{
		TryInit();
		_lastLocalPosition = transform.localPosition;
		reposition = true;
	}

	#endregion

	#region Cell Binding

	/// <summary>
	/// Binds a cell to each entry inside the panel's clip area and returns the cells of entries
	/// outside it, or no longer in the collection.
	/// </summary>
	protected void UpdateVisibleCellData()
	{
		if (_data == null)
		{
			UnbindAll();
			return;
		}

		var viewBounds = GetViewBounds();

		_visibleInfos.Clear();
		_visibleSet.Clear();
		foreach (var info in _data.values)
		{
			if (info.IsContainedIn(viewBounds) && _visibleSet.Add(info))
			{
				_visibleInfos.Add(info);
			}
		}

		for (var i = _boundInfos.Count - 1; i >= 0; i--)
		{
			var info = _boundInfos[i];
			if (!_visibleSet.Contains(info) || !info.isBound)
			{
				_boundInfos.RemoveAt(i);
				ReleaseCell(info);
			}
		}

		for (var i = 0; i < _visibleInfos.Count; i++)
		{
			// An info bound elsewhere keeps its cell.
			if (!_visibleInfos[i].isBound)
			{
				BindCell(_visibleInfos[i]);
			}
		}
	}

	void BindCell(T info)
	{
		var cellTrans = cellPool.Spawn(info.cellPrefab, transform);
		info.BindCell(cellTrans);
		_boundInfos.Add(info);
	}

	void ReleaseCell(T info)
	{
		var cellTrans = info.cellTransform;
		info.Unbind();
		if (cellTrans != null)
		{
			cellPool.Despawn(cellTrans);
		}
	}

	void UnbindAll()
	{
		for (var i = 0; i < _boundInfos.Count; i++)
		{
			ReleaseCell(_boundInfos[i]);
		}
		_boundInfos.Clear();
	}

	/// <summary>
	/// The clip area in this object's space, where the entries' positions are.
	/// </summary>
	Bounds GetViewBounds()
	{
		// Corners run bottom-left, top-left, top-right, bottom-right.
		var corners = panel.localCorners;
		var min = corners[0];
		var max = corners[2];

		return new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, 0f),
			new Vector3(max.x - min.x, max.y - min.y, ViewDepth));
	}

	#endregion

	#region Frame Update

	void TryInit()
	{
		if (_isInitialized)
		{
			return;
		}
		_isInitialized = true;

		if (!cellPool)
		{
			cellPool = GetComponent<SpawnPool>();
		}
		if (!cellPool)
		{
			cellPool = gameObject.AddComponent<SpawnPool>();
		}

		OnInit();
	}

	/// <summary>
	/// Both flags are read every frame, so the collection can mark the frame it reports in.
	/// </summary>
	void Update()
	{
		TryInit();

		// Dragging, momentum or an outside ResetPosition moved the view since the last update.
		var moved = transform.localPosition != _lastLocalPosition;

		if (_data == null)
		{
			return;
		}

		var wasReset = _data.dataWasReset;
		var wasModified = _data.dataWasModified;

		if (wasReset)
		{
			UnbindAll();
		}

		if (wasReset || reposition)
		{
			reposition = false;
			OnResetCellPositions();
		}
		else if (wasModified)
		{
			OnUpdateCellPositions();
		}
		else if (moved || mPressed)
		{
			UpdateVisibleCellData();
		}

		// Moves made by the layout itself are not the user's.
		_lastLocalPosition = transform.localPosition;
	}

	#endregion
}
