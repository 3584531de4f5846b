// Stand-in for the NGUI UI toolkit: EventDelegate, the callback lists widgets fire (onClick, onChange, ...).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One entry of a widget's callback list: either a C# callback or a method name on a target
/// component, looked up by reflection when it runs.
/// </summary>
public class EventDelegate {
    public delegate void Callback();

    /// <summary>Component whose method is called by name (for delegates made from a name).</summary>
    public MonoBehaviour target;
    /// <summary>Name of the parameterless method called on the target.</summary>
    public string methodName;
    /// <summary>A one-shot delegate is removed from its list after it has run once.</summary>
    public bool oneShot;

    private Callback mCallback;

    public EventDelegate(Callback call) {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName) {
        this.target = target;
        this.methodName = methodName;
    }

    /// <summary>True when there is something to call.</summary>
    public bool isValid {
        get {
            if (mCallback != null) {
                // A callback bound to a destroyed component is no longer valid.
                var obj = mCallback.Target as Object;
                return !(mCallback.Target is Object) || obj != null;
            }
            return target != null && !string.IsNullOrEmpty(methodName);
        }
    }

    /// <summary>Runs the callback; returns false when nothing could be called.</summary>
    public bool Execute() {
        if (!isValid) {
            return false;
        }
        if (mCallback != null) {
            mCallback();
            return true;
        }
        var method = FindMethod(target.GetType(), methodName);
        if (method == null) {
            Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
            return false;
        }
        method.Invoke(target, null);
        return true;
    }

    private static MethodInfo FindMethod(System.Type type, string name) {
        for (var t = type; t != null; t = t.BaseType) {
            var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, System.Type.EmptyTypes, null);
            if (m != null) {
                return m;
            }
        }
        return null;
    }

    private bool Matches(Callback call) {
        if (mCallback != null) {
            return mCallback.Equals(call);
        }
        return call != null && target != null && ReferenceEquals(call.Target, target) && call.Method.Name == methodName;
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

    /// <summary>Replaces the whole list with one callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback) {
        if (list == null) {
            return null;
        }
        list.Clear();
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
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

    /// <summary>Removes the delegate that calls this callback; false when it was not there.</summary>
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
}
