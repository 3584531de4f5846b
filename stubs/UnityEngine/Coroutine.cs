// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>Base of the objects a coroutine may yield.</summary>
    public class YieldInstruction { }

    /// <summary>Resumes the coroutine after the given game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Resumes the coroutine after LateUpdate of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield instruction that keeps the coroutine waiting while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>A running background operation (scene load).</summary>
    public class AsyncOperation : YieldInstruction {
        internal bool _isDone;
        public bool isDone { get { return _isDone; } }
        internal void Complete() {
            _isDone = true;
        }
    }

    /// <summary>A coroutine started by MonoBehaviour.StartCoroutine; yielding it waits for its end.</summary>
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal object _wait;
        internal long _yieldTick;
        internal float _resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator root) {
            _owner = owner;
            _root = root;
            _stack.Push(root);
        }
    }

    /// <summary>Runs the coroutines of all behaviours.</summary>
    internal static class Coroutines {
        static readonly List<Coroutine> _running = new List<Coroutine>();
        static readonly object NextFrame = new object();
        static readonly object EndOfFrame = new object();

        internal static void Start(Coroutine co) {
            _running.Add(co);
            Step(co);
        }

        internal static void Stop(Coroutine co) {
            co._done = true;
            _running.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator root) {
            foreach (var co in _running) {
                if (co._owner == owner && co._root == root) co._done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner) {
            foreach (var co in _running.ToArray()) {
                if (co._owner == (object)owner) Stop(co);
            }
        }

        internal static void Clear() { _running.Clear(); }

        /// <summary>Advances the coroutine until its next wait.</summary>
        static void Step(Coroutine co) {
            co._wait = null;
            while (!co._done) {
                var top = co._stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch (Exception e) {
                    Engine.ReportException(e);
                    Stop(co);
                    return;
                }
                if (!moved) {
                    co._stack.Pop();
                    if (co._stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                var y = top.Current;
                co._yieldTick = Engine._tick;
                if (y is WaitForEndOfFrame) { co._wait = EndOfFrame; return; }
                if (y is WaitForSeconds ws) { co._wait = ws; co._resumeAt = Time.time + ws._seconds; return; }
                if (y is Coroutine other) {
                    if (other._done) continue;
                    co._wait = other;
                    return;
                }
                if (y is AsyncOperation op) {
                    if (op.isDone) continue;
                    co._wait = op;
                    return;
                }
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = NextFrame;
                return;
            }
        }

        static bool Alive(Coroutine co) {
            if (co._done) return false;
            if (Object.IsNull(co._owner) || !co._owner.gameObject.activeInHierarchy) { Stop(co); return false; }
            return true;
        }

        /// <summary>Resumes the coroutines waiting for the next frame, a time, another coroutine or an operation.</summary>
        internal static void RunFramePhase() {
            foreach (var co in _running.ToArray()) {
                if (!Alive(co)) continue;
                var w = co._wait;
                if (w == EndOfFrame) continue;
                bool ready;
                if (w is WaitForSeconds) ready = co._yieldTick < Engine._tick && Time.time >= co._resumeAt;
                else if (w is Coroutine other) ready = other._done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = co._yieldTick < Engine._tick;
                if (ready) Step(co);
            }
        }

        /// <summary>Resumes the coroutines waiting for the end of the frame.</summary>
        internal static void RunEndOfFramePhase() {
            foreach (var co in _running.ToArray()) {
                if (!Alive(co)) continue;
                if (co._wait == EndOfFrame || (co._wait is Coroutine other && other._done)) Step(co);
            }
        }
    }
}
