// Stand-in for the NGUI UI toolkit: NGUITools, NGUIMath, NGUIText, RealTime and BetterList helpers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object helpers of the toolkit: adding children, switching objects on and off, finding parents.
/// </summary>
public static class NGUITools {
    /// <summary>
    /// Instantiates the prefab under the parent, with a reset local transform and the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab) {
        var go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null) {
            var t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Activates or deactivates the object (its children follow through the hierarchy).</summary>
    public static void SetActive(GameObject go, bool state) {
        if (go != null) {
            go.SetActive(state);
        }
    }

    /// <summary>Sets the object's own active flag, only when it differs.</summary>
    public static void SetActiveSelf(GameObject go, bool state) {
        if (go != null && go.activeSelf != state) {
            go.SetActive(state);
        }
    }

    /// <summary>Activates or deactivates each child of the object.</summary>
    public static void SetActiveChildren(GameObject go, bool state) {
        foreach (Transform child in go.transform) {
            child.gameObject.SetActive(state);
        }
    }

    /// <summary>Whether the object is active in the hierarchy.</summary>
    public static bool GetActive(GameObject go) {
        return go != null && go.activeInHierarchy;
    }

    public static void Destroy(Object obj) {
        if (obj != null) {
            Object.Destroy(obj);
        }
    }

    /// <summary>Destroys at once: the object is taken out of its parent first.</summary>
    public static void DestroyImmediate(Object obj) {
        var go = obj as GameObject;
        if (go != null) {
            go.transform.SetParent(null, false);
        }
        Destroy(obj);
    }

    /// <summary>The camera of the first UICamera that draws the layer, or null.</summary>
    public static Camera FindCameraForLayer(int layer) {
        foreach (var cam in Object.FindObjectsOfType<Camera>()) {
            if ((cam.cullingMask & (1 << layer)) != 0 && cam.GetComponent<UICamera>() != null) {
                return cam;
            }
        }
        return null;
    }

    /// <summary>The first component of type T on the object or one of its parents, or null.</summary>
    /// <summary>Whether the behaviour is enabled and its object active in the hierarchy.</summary>
    public static bool GetActive(Behaviour mb) {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static T FindInParents<T>(GameObject go) where T : Component {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component {
        for (var t = trans; t != null; t = t.parent) {
            var comp = t.GetComponent<T>();
            if (comp != null) {
                return comp;
            }
        }
        return null;
    }
}

/// <summary>
/// Math helpers of the toolkit: texture coordinates, spring interpolation, pivots.
/// </summary>
public static class NGUIMath {
    /// <summary>The bounds of the widgets under the transform, in its own space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans) {
        return CalculateRelativeWidgetBounds(trans, trans);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) {
        return CalculateRelativeWidgetBounds(trans, trans);
    }

    /// <summary>The bounds of the widgets under content (active ones), in relativeTo's space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) {
        var b = new Bounds();
        var any = false;
        foreach (var w in content.GetComponentsInChildren<UIWidget>()) {
            foreach (var corner in w.worldCorners) {
                var v = relativeTo.InverseTransformPoint(corner);
                if (any) {
                    b.Encapsulate(v);
                } else {
                    b = new Bounds(v, Vector3.zero);
                    any = true;
                }
            }
        }
        return b;
    }

    /// <summary>A height in pixels as it would be on a 96 dpi screen.</summary>
    public static int AdjustByDPI(float height) {
        return Mathf.RoundToInt(height * 96f / Screen.dpi);
    }

    /// <summary>Turns a pixel rectangle (y from the top of the texture) into 0-1 texture coordinates.</summary>
    public static Rect ConvertToTexCoords(Rect rect, int width, int height) {
        if (width == 0 || height == 0) {
            return rect;
        }
        var xMin = rect.xMin / width;
        var xMax = rect.xMax / width;
        var yMin = 1f - rect.yMax / height;
        var yMax = 1f - rect.yMin / height;
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }

    /// <summary>Frame-rate independent approach of from towards to with the given strength.</summary>
    public static float SpringLerp(float from, float to, float strength, float deltaTime) {
        return Mathf.Lerp(from, to, SpringFactor(strength, deltaTime));
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime) {
        return Vector3.Lerp(from, to, SpringFactor(strength, deltaTime));
    }

    /// <summary>
    /// Reduces the momentum by a spring of the given strength and returns the distance it
    /// carries over this frame.
    /// </summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime) {
        if (deltaTime > 1f) {
            deltaTime = 1f;
        }
        var steps = Mathf.RoundToInt(deltaTime * 1000f);
        var dampen = 1f - strength * 0.001f;
        if (dampen < 0f) {
            dampen = 0f;
        }
        var offset = Vector3.zero;
        for (var i = 0; i < steps; i++) {
            offset += velocity * 0.001f;
            velocity *= dampen;
        }
        return offset;
    }

    private static float SpringFactor(float strength, float deltaTime) {
        if (deltaTime > 1f) {
            deltaTime = 1f;
        }
        // The fraction left after deltaTime when each millisecond keeps (1 - strength/1000).
        var keep = 1f - strength * 0.001f;
        if (keep <= 0f) {
            return 1f;
        }
        return 1f - Mathf.Pow(keep, deltaTime * 1000f);
    }

    /// <summary>The pivot as a 0-1 offset from the bottom-left corner.</summary>
    internal static Vector2 GetPivotOffset(UIWidget.Pivot pv) {
        var v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) {
            v.x = 0.5f;
        } else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) {
            v.x = 1f;
        }
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) {
            v.y = 0.5f;
        } else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) {
            v.y = 1f;
        }
        return v;
    }
}

/// <summary>
/// Text helpers of the toolkit: colour codes of the label markup.
/// </summary>
public static class NGUIText {
    public enum Alignment {
        Automatic,
        Left,
        Center,
    }

    /// <summary>The colour as the six hex digits used in label markup, e.g. "FF8000".</summary>
    public static string EncodeColor(Color c) {
        var r = Mathf.Clamp(Mathf.RoundToInt(c.r * 255f), 0, 255);
        var g = Mathf.Clamp(Mathf.RoundToInt(c.g * 255f), 0, 255);
        var b = Mathf.Clamp(Mathf.RoundToInt(c.b * 255f), 0, 255);
        return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }

    /// <summary>
    /// The text without its markup: colour codes ([FF8000], [-]), styles ([b], [/b] ...) and
    /// links ([url=...], [/url]).
    /// </summary>
    internal static string StripSymbols(string text) {
        if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) {
            return text ?? string.Empty;
        }
        var sb = new System.Text.StringBuilder(text.Length);
        for (var i = 0; i < text.Length; i++) {
            if (text[i] == '[') {
                var end = text.IndexOf(']', i);
                if (end > i && IsSymbol(text.Substring(i + 1, end - i - 1))) {
                    i = end;
                    continue;
                }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    private static bool IsSymbol(string s) {
        if (s == "-" || s == "b" || s == "/b" || s == "i" || s == "/i" || s == "u" || s == "/u" || s == "s" || s == "/s" ||
            s == "sub" || s == "/sub" || s == "sup" || s == "/sup" || s == "c" || s == "/c" || s == "/url") {
            return true;
        }
        if (s.StartsWith("url=")) {
            return true;
        }
        if (s.Length == 6 || s.Length == 8) {
            foreach (var ch in s) {
                if (!System.Uri.IsHexDigit(ch)) {
                    return false;
                }
            }
            return true;
        }
        return false;
    }
}

/// <summary>
/// Time that ignores the time scale, read from the engine's unscaled clock.
/// </summary>
public static class RealTime {
    public static float time {
        get { return Time.unscaledTime; }
    }

    public static float deltaTime {
        get { return Time.unscaledDeltaTime; }
    }
}

/// <summary>
/// The toolkit's list with public buffer and size.
/// </summary>
public class BetterList<T> {
    public T[] buffer = new T[0];
    public int size;

    public void Add(T item) {
        if (size == buffer.Length) {
            System.Array.Resize(ref buffer, System.Math.Max(8, buffer.Length * 2));
        }
        buffer[size++] = item;
    }

    public bool Remove(T item) {
        var comparer = EqualityComparer<T>.Default;
        for (var i = 0; i < size; i++) {
            if (comparer.Equals(buffer[i], item)) {
                size--;
                System.Array.Copy(buffer, i + 1, buffer, i, size - i);
                buffer[size] = default(T);
                return true;
            }
        }
        return false;
    }

    public bool Contains(T item) {
        var comparer = EqualityComparer<T>.Default;
        for (var i = 0; i < size; i++) {
            if (comparer.Equals(buffer[i], item)) {
                return true;
            }
        }
        return false;
    }
}
