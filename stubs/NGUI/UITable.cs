// Replacement for the NGUI UI toolkit: the table that lays out its children in columns (nothing here
// calls its layout yet, so it only marks the object).
using UnityEngine;

/// <summary>
/// Arranges its children in a table.
/// </summary>
public class UITable : MonoBehaviour {
}
