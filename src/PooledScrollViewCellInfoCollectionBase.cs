using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List-backed entry collection. Each change is reported once: the first read of dataWasModified
/// in a later frame, or in the same frame if nothing was read yet, returns true for the rest of
/// that frame. Entries are only added, so the collection is never reset.
/// </summary>
public abstract class PooledScrollViewCellInfoCollectionBase<T> : IPooledScrollViewCellInifoCollection<T>
{
	protected readonly List<T> mInfoList = new List<T>();

	bool _modifiedPending;
	int _modifiedFrame = int.MinValue;
	/// <summary>
	/// int.MinValue never matches a real frame, so the first read always evaluates.
	/// </summary>
	int _lastEvaluationFrame = int.MinValue;

	public int Count
	{
		get { return mInfoList.Count; }
	}

	public IEnumerable<T> values
	{
		get { return GetValues(); }
	}

	public bool dataWasReset
	{
		get { return false; }
	}

	public bool dataWasModified
	{
		get
		{
			EvaluateChanges();
			return _modifiedFrame == Time.frameCount;
		}
	}

	/// <summary>
	/// Display order; the stored order unless a subclass says otherwise.
	/// </summary>
	protected virtual IEnumerable<T> GetValues()
	{
		return mInfoList;
	}

	public void Add(T cellInfo)
	{
		mInfoList.Add(cellInfo);
		_modifiedPending = true;
	}

	/// <summary>
	/// Moves pending changes to the current frame, once per frame: changes made after this
	/// frame's evaluation are reported next frame.
	/// </summary>
	void EvaluateChanges()
	{
		var frame = Time.frameCount;
		if (_lastEvaluationFrame == frame)
		{
			return;
		}
		_lastEvaluationFrame = frame;

		if (_modifiedPending)
		{
			_modifiedFrame = frame;
			_modifiedPending = false;
		}
	}
}
