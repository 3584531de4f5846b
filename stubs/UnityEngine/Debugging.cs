// Stand-in for the Unity engine: rays and hits, touches, the editor's gizmos and the memory profiler.
using System;

namespace UnityEngine {
    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit {
        public Vector3 point;
    }

    /// <summary>
    /// A transform's local-to-world placement, kept as the transform itself.
    /// </summary>
    public struct Matrix4x4 {
        public Transform transform;
    }

    public enum TouchPhase {
        Began,
        Moved,
        Ended
    }

    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// The editor's scene-view drawing; nothing is drawn here, the settings are kept.
    /// </summary>
    public static class Gizmos {
        public static Matrix4x4 matrix { get; set; }
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>
    /// Memory sizes, from the .NET runtime's own counters.
    /// </summary>
    public static class Profiler {
        public static long GetMonoUsedSize() { return GC.GetTotalMemory(false); }
        public static long GetMonoHeapSize() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetTotalAllocatedMemory() { return GC.GetTotalAllocatedBytes(); }
        public static long GetTotalReservedMemory() { return GC.GetGCMemoryInfo().TotalCommittedBytes; }
        public static long GetTotalUnusedReservedMemory() { return GC.GetGCMemoryInfo().TotalCommittedBytes - GC.GetGCMemoryInfo().HeapSizeBytes; }
    }
}
