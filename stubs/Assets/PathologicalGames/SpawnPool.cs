// Stand-in for the PathologicalGames pooling add-on (PoolManager): SpawnPool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
    /// <summary>
    /// A pool of prefab instances. Spawn reuses a despawned instance of the prefab or makes a new copy,
    /// activates it and sends it "OnSpawned"; Despawn sends "OnDespawned", deactivates it and keeps
    /// it under the pool for reuse.
    /// </summary>
    public class SpawnPool : MonoBehaviour {
        readonly List<Transform> _spawned = new List<Transform>();
        readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> _despawned = new List<Transform>();

        /// <summary>Spawns under the pool.</summary>
        public Transform Spawn(Transform prefab) {
            return Spawn(prefab, null);
        }

        /// <summary>Spawns under the parent (the pool if null), keeping the prefab's local placement.</summary>
        public Transform Spawn(Transform prefab, Transform parent) {
            var t = Take(prefab, parent);
            t.localPosition = prefab.localPosition;
            t.localRotation = prefab.localRotation;
            t.localScale = prefab.localScale;
            return Activate(t);
        }

        /// <summary>Spawns under the parent (the pool if null) at the world position and rotation.</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent) {
            var t = Take(prefab, parent);
            t.localScale = prefab.localScale;
            t.position = pos;
            t.rotation = rot;
            return Activate(t);
        }

        /// <summary>A despawned instance of the prefab moved under the parent, else a new copy made there.</summary>
        Transform Take(Transform prefab, Transform parent) {
            if (parent == null) parent = transform;
            for (int i = 0; i < _despawned.Count; i++) {
                var t = _despawned[i];
                if (t == null) { _despawned.RemoveAt(i--); continue; }
                if (_prefabOf[t] == prefab) {
                    _despawned.RemoveAt(i);
                    t.SetParent(parent, false);
                    return t;
                }
            }
            var copy = Instantiate(prefab, parent);
            copy.name = prefab.name + (_prefabOf.Count + 1).ToString("000");
            _prefabOf[copy] = prefab;
            return copy;
        }

        Transform Activate(Transform t) {
            _spawned.Add(t);
            t.gameObject.SetActive(true);
            t.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return t;
        }

        public bool IsSpawned(Transform instance) {
            return instance != null && _spawned.Contains(instance);
        }

        /// <summary>Sends "OnDespawned", deactivates the instance and moves it back under the pool.</summary>
        public void Despawn(Transform instance) {
            if (!IsSpawned(instance)) {
                Debug.LogWarning("SpawnPool " + name + ": " + (instance == null ? "null" : instance.name) + " is not spawned by this pool.");
                return;
            }
            _spawned.Remove(instance);
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            _despawned.Add(instance);
        }

        public void DespawnAll() {
            foreach (var t in _spawned.ToArray()) Despawn(t);
        }
    }
}
