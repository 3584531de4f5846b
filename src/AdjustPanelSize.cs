/*
 * Measures the grid and its container once each time execute is set, storing the grid's relative
 * bounds, the container bounds, their union and a height figure in public fields.
 * ExecuteInEditMode lets the pass run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIGrid))]
public class AdjustPanelSize : MonoBehaviour
{
	public UIWidget container;
	public UIGrid grid;
	public Bounds gridBounds;	
	public int topPadding;
	public int bottomPadding;
	public int leftPadding;
	public int rightPadding;
	public int containerHeight;
	public int containerWidth;
	public Bounds computedBounds;
	public Bounds encapsulatedBounds;
	public float calch;

	public bool execute;

	protected void Start()
	{
	
	}

	protected void Update()
	{
		if (!execute)
			return;
		
		execute = false;
		
		gridBounds = NGUIMath.CalculateRelativeWidgetBounds(grid.transform);
		computedBounds = container.CalculateBounds();
		encapsulatedBounds = container.CalculateBounds();
		encapsulatedBounds.Encapsulate(gridBounds);
		
		// Extents are half-sizes, so doubling gives the full grid height: topPadding 10 and
		// extents.y 50 give 110.
		calch = topPadding + gridBounds.extents.y * 2;
		
	}
}
