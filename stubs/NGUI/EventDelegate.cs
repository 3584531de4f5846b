// Stand-in for the NGUI UI toolkit: EventDelegate, the callback lists widgets fire (onClick, onChange, ...).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One entry of a widget's callback list: a C# callback. A callback to a method of a script is
/// also kept as that script and method name, which a copy of a prefab points at its own copy; a
/// method with parameters takes each from an object's property when it runs.
/// </summary>
[System.Serializable]
public class EventDelegate {
    public delegate void Callback();

    /// <summary>A one-shot delegate is removed from its list after it has run once.</summary>
    public bool oneShot;

    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    [SerializeField] private Parameter[] mParameters;
    [System.NonSerialized] private Callback mCallback;

    public EventDelegate(Callback call) {
        mCallback = call;
        mTarget = call == null ? null : call.Target as MonoBehaviour;
        mMethodName = mTarget == null ? null : call.Method.Name;
    }

    public EventDelegate(MonoBehaviour target, string methodName) {
        mTarget = target;
        mMethodName = methodName;
        mParameters = new Parameter[Method().GetParameters().Length];
    }

    /// <summary>The method's arguments, one entry per parameter.</summary>
    public Parameter[] parameters {
        get { return mParameters; }
    }

    private MethodInfo Method() {
        return mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    /// <summary>The callback, made from the script and method name when this is a copy.</summary>
    private Callback callback {
        get {
            if (mCallback == null && !Object.IsNull(mTarget)) {
                var m = Method();
                mCallback = mParameters == null || mParameters.Length == 0 ? (Callback)m.CreateDelegate(typeof(Callback), mTarget)
                    : () => m.Invoke(mTarget, System.Array.ConvertAll(mParameters, a => a.value));
            }
            return mCallback;
        }
    }

    /// <summary>An argument: the value of a property of an object.</summary>
    [System.Serializable]
    public class Parameter {
        public Object obj;
        public string field;

        public Parameter(Object obj, string field) {
            this.obj = obj;
            this.field = field;
        }

        public object value {
            get { return obj.GetType().GetProperty(this.field).GetValue(obj); }
        }
    }

    /// <summary>True when there is something to call.</summary>
    public bool isValid {
        get {
            var call = callback;
            if (call == null) {
                return false;
            }
            // A callback bound to a destroyed component is no longer valid.
            var obj = call.Target as Object;
            return !(call.Target is Object) || obj != null;
        }
    }

    /// <summary>Runs the callback; returns false when nothing could be called.</summary>
    public bool Execute() {
        if (!isValid) {
            return false;
        }
        callback();
        return true;
    }

    private bool Matches(Callback call) {
        return callback != null && callback.Equals(call);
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
        if (list != null) {
            for (var i = 0; i < list.Count; i++) {
                if (list[i] != null && list[i].Matches(callback)) {
                    list.RemoveAt(i);
                    return true;
                }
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
