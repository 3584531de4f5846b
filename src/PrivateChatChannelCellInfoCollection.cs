/*
 * Keeps the private chat channel infos shown in the tab list, unique by channel key and sorted by
 * channel name without regard to case. Add, Remove and Clear mark the data as modified. Reading
 * values sorts lazily, at most once per frame, and then clears the modified flag. Clear also sets
 * dataWasReset, which in turn sets dataWasModified.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PrivateChatChannelCellInfoCollection : IPooledScrollViewCellInifoCollection<PrivateChatChannelCellInfo>
{
	readonly List<PrivateChatChannelCellInfo> _channels = new List<PrivateChatChannelCellInfo>();
	int _lastValuesEvaluationFrame = int.MinValue;
	bool _dataWasReset;

	public bool dataWasReset
	{
		get { return _dataWasReset; }
		protected set
		{
			_dataWasReset = value;
			if (_dataWasReset)
			{
				dataWasModified = true;
			}
		}
	}

	public bool dataWasModified { get; private set; }

	public int Count
	{
		get { return _channels.Count; }
	}

	public PrivateChatChannelCellInfo first
	{
		// first and last go through values, so reading them can trigger the sort.
		get { return values.FirstOrDefault(); }
	}

	public PrivateChatChannelCellInfo last
	{
		get { return values.LastOrDefault(); }
	}

	public IEnumerable<PrivateChatChannelCellInfo> values
	{
		get
		{
			// A change made after the sort in the same frame leaves the flag set, and the first
			// read in a later frame sorts again.
			if (_lastValuesEvaluationFrame != Time.frameCount && dataWasModified)
			{
				_channels.Sort((a, b) => string.Compare(a.channelName, b.channelName, System.StringComparison.OrdinalIgnoreCase));
				_lastValuesEvaluationFrame = Time.frameCount;
				dataWasModified = false;
			}

			return _channels;
		}
	}

	public void Add(PrivateChatChannelCellInfo cellInfo)
	{
		// A second info with the same key is ignored, so the first one added stays.
		if(_channels.FirstOrDefault(c => c.key == cellInfo.key) != null)
		{
			return;
		}
		
		_channels.Add(cellInfo);
		dataWasModified = true;
	}
	
	public void Remove(PrivateChatChannelCellInfo cellInfo)
	{
		if(_channels.FirstOrDefault(c => c.key == cellInfo.key) == null)
		{
			return;
		}
		
		_channels.Remove(cellInfo);
		dataWasModified = true;
	}

	public void Remove(string channelKey)
	{
		var channelCellInfo = _channels.FirstOrDefault(c => c.key == channelKey);
		if(channelCellInfo == null)
		{
			return;
		}
		Remove(channelCellInfo);
	}

	public void Clear()
	{
		_channels.Clear();
		dataWasReset = true;
	}

	public bool TryGetChannel(string channelKey, out PrivateChatChannelCellInfo cellInfo)
	{
		cellInfo = _channels.FirstOrDefault(c => c.key == channelKey);
		return cellInfo != null;
	}
}
