// Stand-in for the NGUI UI toolkit: UITable.
using UnityEngine;

/// <summary>
/// Lays its children out in rows and columns (the layout itself is not drawn here).
/// </summary>
public class UITable : MonoBehaviour {
}
