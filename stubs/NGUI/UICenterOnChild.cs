// Stand-in for the NGUI UI toolkit: UICenterOnChild.
using UnityEngine;

/// <summary>
/// Centres a scroll view on one of its children (no scrolling is drawn here).
/// </summary>
public class UICenterOnChild : MonoBehaviour {
}
