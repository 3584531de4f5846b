// Stand-in for the NGUI UI toolkit: EventDelegate, the callback lists widgets fire (onClick, onChange, ...).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry of a widget's callback list: a C# callback.
/// </summary>
public class EventDelegate {
    public delegate void Callback();

    /// <summary>A one-shot delegate is removed from its list after it has run once.</summary>
    public bool oneShot;

    private Callback mCallback;

    public EventDelegate(Callback call) {
        mCallback = call;
    }

    /// <summary>True when there is something to call.</summary>
    public bool isValid {
        get {
            if (mCallback == null) {
                return false;
            }
            // A callback bound to a destroyed component is no longer valid.
            var obj = mCallback.Target as Object;
            return !(mCallback.Target is Object) || obj != null;
        }
    }

    /// <summary>Runs the callback; returns false when nothing could be called.</summary>
    public bool Execute() {
        if (!isValid) {
            return false;
        }
        mCallback();
        return true;
    }

    private bool Matches(Callback call) {
        return mCallback != null && mCallback.Equals(call);
    }

    /// <summary>Runs every delegate of the list in order; one-shot ones are removed afterwards.</summary>
    public static void Execute(List<EventDelegate> list) {
        if (list == null) {
            return;
        }
        // A snapshot, so callbacks may add to or remove from the list while it runs.
        var snapshot = list.ToArray();
        for (var i = 0; i < snapshot.Length; i++) {
            var del = snapshot[i];
            if (del == null) {
                continue;
            }
            if (del.oneShot) {
                list.Remove(del);
            }
            del.Execute();
        }
    }

    /// <summary>True when the list holds at least one delegate that can be called.</summary>
    public static bool IsValid(List<EventDelegate> list) {
        if (list == null) {
            return false;
        }
        for (var i = 0; i < list.Count; i++) {
            if (list[i] != null && list[i].isValid) {
                return true;
            }
        }
        return false;
    }

    /// <summary>Removes the callback from the list; false when it was not there.</summary>
    public static bool Remove(List<EventDelegate> list, Callback callback) {
        if (list == null) {
            return false;
        }
        for (var i = 0; i < list.Count; i++) {
            if (list[i] != null && list[i].Matches(callback)) {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
        return Add(list, callback, false);
    }

    /// <summary>Appends a callback unless the same one is already in the list.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
        if (list == null) {
            Debug.LogWarning("EventDelegate.Add: the list is null");
            return null;
        }
        for (var i = 0; i < list.Count; i++) {
            if (list[i] != null && list[i].Matches(callback)) {
                return list[i];
            }
        }
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }
}
