using UnityEngine;

/// <summary>
/// Prototype of a vertical scroll view on a panel: a press stops it, a drag moves it by the
/// touch's delta and keeps that move as its momentum.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class CustomScrollViewPrototype : MonoBehaviour {
	public Bounds bounds;
	public Vector3 currentPos;
	public Vector3 lastPos;
	public Vector3 currentMomentum;
	public float scroll;

	public void Press( bool pressed ) {
		if( pressed ) currentMomentum = Vector3.zero;
	}

	public void Drag() {
		bounds = NGUIMath.CalculateRelativeWidgetBounds( transform );
		lastPos = currentPos;
		currentPos.y += UICamera.currentTouch != null ? UICamera.currentTouch.delta.y : 0f;
		currentMomentum = currentPos - lastPos;
		scroll = currentPos.y;
	}
}
