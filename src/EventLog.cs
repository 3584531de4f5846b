/*
 * Appends each visible game event from TibProxy to the event log scroll view, as a cell built from
 * a prefab. OnEnable and OnDisable manage the subscription, and Start marks the component ready;
 * events that arrive before that are dropped. The player's event-log settings decide which of the
 * remaining events are shown.
 */
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using UnityEngine;
using Logger = TheInfiniteBlack.Library.Log;

/// <summary>
/// Manages the event log
/// </summary>
public class EventLog : Singleton<EventLog>
{
    #region Public Fields
    public Transform prefEventLogEntry;
    public EventLogScrollView eventLogView;

    public int entryPaddingX = 2;
    #endregion

    #region Private Fields
    private bool _isStarted;
    #endregion

    #region Public Properties
    /// <summary>
    /// Hides the base accessor so callers get the instance typed as EventLog, reading and writing
    /// the shared singleton field.
    /// </summary>
    public static new EventLog Instance
    {
        get
        {
            return Singleton<EventLog>.mInstance as EventLog;
        }
        set
        {
            Singleton<EventLog>.mInstance = value;
        }
    }
    #endregion

    #region MonoBehaviour
    private void Start()
    {
        _isStarted = true;
    }

    #region UNITY EVENT HANDLERS
    protected void OnEnable()
    {
        TibProxy.Instance.onGameEvent -= TibProxy_OnGameEvent;
        TibProxy.Instance.onGameEvent += TibProxy_OnGameEvent;
    }

    protected void OnDisable()
    {
        TibProxy.Instance.onGameEvent -= TibProxy_OnGameEvent;
    }
    #endregion
    #endregion

    #region TibProxy event handlers

    private void TibProxy_OnGameEvent(object sender, GameEventArgs e)
    {
        // exit if we haven't been started - this is due to multiple events arriving in one frame during login
        if (!_isStarted) { return; }

        var shift = eventLogView.data.Count;
        // The view is reset for every event that passes the start check, including events the
        // settings then filter out.
        eventLogView.ResetPosition();

        // With no settings loaded, every event is shown.
        if ((e.State.MySettings != null) && !e.IsVisible(e.State.MySettings.EventLog))
        {
            return;
        }

        // Cell width is the panel width less padding on both sides, rounded; a 300-wide panel with
        // padding 2 gives 296.
        var cellInfo = new EventLogCellInfo(prefEventLogEntry, e, Mathf.RoundToInt(eventLogView.panel.width - (2 * entryPaddingX)));
        eventLogView.AddCell(cellInfo);
    }
    #endregion
}
