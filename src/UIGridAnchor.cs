using UnityEngine;

/// <summary>
/// This is a debug script for determining grid spacing
/// Normally we could determine this math when building the screens
/// However, we didn't want to do all the math upfront.
/// </summary>
[RequireComponent(typeof(UIAnchor))]
[RequireComponent(typeof(UIGrid))]
[ExecuteInEditMode]
public class UIGridAnchor : MonoBehaviour
{
    public UIGrid grid;
    public UIAnchor anchor;
    public GameObject anchorContainer;

    public Bounds gridBounds;
    public float cellWidth;
    public float cellHeight;

    /// <summary>
    /// Tick in the inspector to run one calculation; Update clears it again.
    /// </summary>
    public bool execute;

    protected void Awake()
    {
        grid = GetComponent<UIGrid>();
        anchor = GetComponent<UIAnchor>();
        anchorContainer = anchor.container;
    }

    protected void Start()
    {
    }

    protected void Update()
    {
        if (!execute) return;

        execute = false;

        gridBounds = NGUIMath.CalculateRelativeWidgetBounds(grid.transform, false);

        cellWidth = grid.cellWidth;
        cellHeight = grid.cellHeight;

        // Anchor to bottom center plus 1/2 cellSize
        anchor.side = UIAnchor.Side.Bottom;

        float x = cellWidth / 2f;

        //The grid doesn't account for the + half the cell height from the middle
        float y = cellHeight / 2f;

        // Negative half-cell offsets on both axes move the anchor back by half a cell from the
        // bottom centre.
        anchor.pixelOffset = new Vector2(-x, -y);
    }

}
