using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Event log history with at most one pinned cell shown first until its unstick time passes.
/// </summary>
public class EventLogCellInfoCollection : IPooledScrollViewCellInifoCollection<EventLogCellInfo>
{
    private int _dataResetFrame;
    private bool _dataWasReset;
    private int _dataModifiedFrame;
    private bool _dataWasModified;

    private int _maxHistory;
    private int _purgeSize;
    private int _stickDuration;
    private EventLogCellInfo _stuckCell;
    private float _unstickTime;

    private readonly List<EventLogCellInfo> _eventHistory = new List<EventLogCellInfo>(200);
    private readonly List<EventLogCellInfo> _values = new List<EventLogCellInfo>(200);
    private int _lastValuesEvaluationFrame = int.MinValue;

    public EventLogCellInfoCollection(int maxHistory, int purgeSize, int stickDuration)
    {
        _maxHistory = maxHistory;
        _purgeSize = purgeSize;
        _stickDuration = stickDuration;
    }
    
    public int Count
    {
        get
        {
            return _eventHistory.Count;
        }
    }

    public bool dataWasReset
    {
        get
        {
            // Reports a reset only for the frame in which values were rebuilt after the change.
            EvaluateValuesExpression();

            // has the data been reset this frame?
            return _dataResetFrame == _lastValuesEvaluationFrame;
        }
        protected set
        {
            _dataWasReset = value;
            if(_dataWasReset)
                dataWasModified = true;
        }
    }

    public bool dataWasModified
    {
        get
        {
            EvaluateValuesExpression();

            // has the data been modified this frame?
            return _dataModifiedFrame == _lastValuesEvaluationFrame;
        }
        private set
        {
            _dataWasModified = value;
        }
    }
    
    public EventLogCellInfo first
    {
        get
        {
            return values.FirstOrDefault();
        }
    }

    public EventLogCellInfo last
    {
        get
        {
            return values.LastOrDefault();
        }
    }

    private void EvaluateValuesExpression()
    {
        // An expired pin is let go on time, not only at the next event's layout.
        if (_stuckCell != null && _unstickTime < RealTime.time)
        {
            Cleanup();
        }

        // Rebuilds the ordered list at most once per frame, and only after a change.
        if (_lastValuesEvaluationFrame != Time.frameCount && _dataWasModified)
        {
            _lastValuesEvaluationFrame = Time.frameCount;

            if(_dataWasModified)
            {
                _dataModifiedFrame = _lastValuesEvaluationFrame;
            }

            if(_dataWasReset)
            {
                _dataResetFrame = _lastValuesEvaluationFrame;
            }

            _values.Clear();

            // NOTE: Reverse the order of the data so we can setup the positions from bottom up like a chatwindow
            if(_stuckCell != null)
            {
                _values.Add(_stuckCell);
            }

            for (var i = _eventHistory.Count - 1; i >= 0; --i)
            {
                _values.Add(_eventHistory[i]);
            }

            // reset
            _dataWasModified = false;
            _dataWasReset = false;
        }

        // Marks this frame as evaluated even when nothing changed, so the flags report false next
        // frame.
        _lastValuesEvaluationFrame = Time.frameCount;
    }
    
    /// <summary>
    /// Sorted descending from the current time
    /// </summary>
    
    public IEnumerable<EventLogCellInfo> values
    {
        get
        {
            EvaluateValuesExpression();
            return _values;
        }
    }

    public void Add(EventLogCellInfo cellInfo)
    {
        // A new sticky entry replaces the current pin and the old one falls back into normal
        // history.
        if (cellInfo.isSticky)
        {
            // if we have an already sticky event replace it!
            if(_stuckCell != null)
            {
                _eventHistory.Add(_stuckCell);
            }

            _stuckCell = cellInfo;
            // Uses real time so the pin expires after stickDuration seconds regardless of game
            // time scale.
            _unstickTime = RealTime.time + _stickDuration;
        }
        else
        {
            _eventHistory.Add(cellInfo);
        }
        
        dataWasModified = true;
    }

    public void Remove(EventLogCellInfo cellData)
    {
        _eventHistory.Remove(cellData);
        dataWasModified = true;
    }

    public void Clear()
    {
        _eventHistory.Clear();
        dataWasReset = true; 
    }

    /// <summary>
    /// Unpins an expired cell, then trims the oldest entries until fewer than maxHistory remain,
    /// e.g. limit 10 leaves 9; either change marks the values for a rebuild.
    /// </summary>
    public bool Cleanup()
    {
        if (_stuckCell != null)
        {
            if (_unstickTime < RealTime.time)
            {
                _eventHistory.Add(_stuckCell);
                _stuckCell = null;
                dataWasModified = true;
            }
        }

        if(_eventHistory.Count >= _maxHistory)
        {
            while(_eventHistory.Count >= _maxHistory)
            {
                // Also dropped from the values now, since a layout in this frame reads them unbuilt.
                _values.Remove(_eventHistory[0]);
                _eventHistory.RemoveAt(0);
            }
            dataWasModified = true;
            return true;
        }
        return false;
    }
}
