using UnityEngine;
using System.Collections.Generic;

// This script automates map calcs and scaling
[ExecuteInEditMode]
public class MapCalculator : MonoBehaviour {
	
	public Vector2 viewportPosition;
	
	/// <summary>
	/// Dimensions of the viewport in wolrd-space coordinates for the current camera size
	/// </summary>
	public Rect viewport;
	
	/// <summary>
	/// Map settings
	/// </summary>
	public int mapSize;
	public int sectorWidth;
	public int sectorHeight;
	public int connectorLength;
	
	/// <summary>
	/// Camera settings
	/// </summary>
	public float cameraSize = 1;
	public float baseViewportWidth;
	public float baseViewportHeight;
	
	public Vector2 minViewportPosition;
	public Vector2 maxViewportPosition;
	
	/// <summary>
	/// Rectangle that defines collection of visible sectors
	/// </summary>
	public float minVisibleX;
	public float maxVisibleX;
	public float minVisibleY;
	public float maxVisibleY;
	
	public Rect mapBounds;
	
	public List<Vector2> visibleSectors;
	
	/// <summary>
	/// Runs in edit mode too, so changing the inspector values recomputes the viewport and visible
	/// range straight away.
	/// </summary>
	void Update() {

		// Adjust viewport
		viewport.width = baseViewportWidth * cameraSize;
		viewport.height = baseViewportHeight * cameraSize;
		
		// Precalculate Map-based values
		mapBounds.width = mapSize * sectorWidth + (mapSize - 1) * connectorLength;
		mapBounds.height = mapSize * sectorHeight + (mapSize - 1) * connectorLength;

		// Vewport boundaries
		minViewportPosition.x = viewport.width / 2;
		minViewportPosition.y = viewport.height / 2;
		maxViewportPosition.x = mapBounds.width - viewport.width / 2;
		maxViewportPosition.y = mapBounds.height - viewport.height / 2;
		
		// Keep the viewport center with bounds
		if (viewportPosition.x < minViewportPosition.x) {
			viewportPosition.x = minViewportPosition.x;
		} else if (viewportPosition.x > maxViewportPosition.x) {
			viewportPosition.x = maxViewportPosition.x;
		}
		if (viewportPosition.y < minViewportPosition.y) {
			viewportPosition.y = minViewportPosition.y;
		} else if (viewportPosition.y > maxViewportPosition.y) {
			viewportPosition.y = maxViewportPosition.y;
		}
		
		// center viewport rect for easier calcs
		viewport.center = viewportPosition;
		
		// calculate minimum x visible
		minVisibleX = Mathf.Floor(viewport.x / (sectorWidth + connectorLength));
		minVisibleY = Mathf.Floor(viewport.y / (sectorHeight + connectorLength));
		// The last column counts whole steps across the viewport width from the first column, so a
		// partly shown sector at the far edge may fall outside the range.
		maxVisibleX = minVisibleX + Mathf.Floor(viewport.width / (sectorWidth + connectorLength));		
		maxVisibleY = minVisibleY + Mathf.Floor(viewport.height / (sectorHeight + connectorLength));
		

		
	}
	
	
	
}
