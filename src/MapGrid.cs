/*
 * Creates 15 horizontal and 15 vertical GridLine objects once. Each frame while the grid is active
 * and the map camera's orthographic size has changed, it rescales line width and label size and
 * picks Full or Half detail. Visibility follows the Gridlines system setting, applied at Start and
 * on every settings update. OnEnable caches the camera and forces Full detail; OnDisable clears
 * the cache so the next enable recomputes everything.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class MapGrid : MonoBehaviour
{
    public GameObject prefXline;
    public GameObject xRoot;
    public GameObject prefYline;
    public GameObject yRoot;
    /// <summary>
    /// Compared with the camera's orthographic size: any size above this uses Half detail.
    /// </summary>
    public float halfDetailViewThreshold = 7;
    public float minCharacterSize = 0.05f;
    public float maxCharacterSize = 0.6f;
    public float characterSizeFactor = 0.02f;
    public float lineWidthRatio = 0.0035f;

    public float tileSizeMultiplier;

    public List<GridLine> lines;

    Camera _mapCamera;
    float _prevCameraSize;
    GridLine.ViewDetail _viewDetail;
    bool _isInitialized;

    public void Initialize()
    {
        // The flag makes repeated calls, from Awake or elsewhere, build the lines only once.
        if (_isInitialized)
        {
            return;
        }
        for (int i = 1; i < 16; i++)
        {
            // With tileSizeMultiplier 1, i=1 gives shift 4, so line X:5 sits at y=-4 and line Y:5
            // at x=4. Each further line is 5 cells away.
            float shift = tileSizeMultiplier * (5 * i - 1);
            GameObject lineObject = NGUITools.AddChild(xRoot.gameObject, prefXline);
            lineObject.name = string.Format("X:{0}", 5 * i);
            lineObject.transform.localPosition = new Vector3(0.0f, -shift, 0.0f);
            GridLine gridLine = lineObject.GetComponent<GridLine>();
            gridLine.cellSizeFactor = tileSizeMultiplier;
            gridLine.axis = GridLine.LineAxis.X;
            gridLine.BuildLine(5 * i, string.Format("{0}", 5 * i));
            lines.Add(gridLine);
        }

        for (int i = 1; i < 16; i++)
        {
            float shift = tileSizeMultiplier * (5 * i - 1);
            GameObject lineObject = NGUITools.AddChild(yRoot.gameObject, prefYline);
            lineObject.name = string.Format("Y:{0}", 5 * i);
            lineObject.transform.localPosition = new Vector3(shift, 0.0f, 0.0f);
            GridLine gridLine = lineObject.GetComponent<GridLine>();
            gridLine.cellSizeFactor = tileSizeMultiplier;
            gridLine.axis = GridLine.LineAxis.Y;
            gridLine.BuildLine(5 * i, string.Format("{0}", 5 * i));
            lines.Add(gridLine);
        }

        _isInitialized = true;
    }

    void Awake()
    {
        Initialize();

        // Removing the handler before adding it keeps it from being registered twice.
        TibProxy.accountManager.onSettingsUpdatedEvent -= AccountManager_onSettingsUpdatedEvent;
        TibProxy.accountManager.onSettingsUpdatedEvent += AccountManager_onSettingsUpdatedEvent;
    }

    void Start()
    {
        gameObject.SetActive(TibProxy.accountManager.systemSettings.Gridlines);
    }

    void OnEnable()
    {
        _mapCamera = PreInstantiatedSingleton<SectorMap>.Instance.controller.mapCamera;
        // float.MinValue cannot match a real camera size, so the first Update always recomputes.
        _prevCameraSize = float.MinValue;
        // Reset to Full, lines too, because a deactivated grid skips Update; if the camera is
        // zoomed out, the first Update then switches to Half.
        _viewDetail = GridLine.ViewDetail.Full;
        foreach (GridLine gridLine in lines)
        {
            gridLine.SetViewDetailLevel(_viewDetail);
        }
    }

    void Update()
    {
        // Frames where the zoom has not changed are skipped.
        if (_mapCamera == null || Mathf.Approximately(_mapCamera.orthographicSize, _prevCameraSize))
        {
            return;
        }
        _prevCameraSize = _mapCamera.orthographicSize;
        // For example, a size of 10 with ratio 0.0035 and multiplier 1 gives width 0.035.
        // Character size is 10*0.02=0.2, within the clamp. A size of 40 would give 0.8, which is
        // clamped to 0.6.
        float lineWidth = _prevCameraSize * lineWidthRatio * tileSizeMultiplier;

        GridLine.ViewDetail targetViewDetail = _prevCameraSize > halfDetailViewThreshold ? GridLine.ViewDetail.Half : GridLine.ViewDetail.Full;
        // Detail is reapplied only on a change, because it activates and deactivates line objects.
        // Width and size are refreshed on every zoom change.
        bool updateViewDetails = (_viewDetail != targetViewDetail);
        foreach (GridLine gridLine in lines)
        {
            if (updateViewDetails)
            {
                gridLine.SetViewDetailLevel(targetViewDetail);
            }
            gridLine.lineWidth = lineWidth;
            gridLine.characterSize = Mathf.Clamp(_prevCameraSize * characterSizeFactor, minCharacterSize, maxCharacterSize);
        }
        _viewDetail = targetViewDetail;
    }

    void OnDestroy()
    {
        // Unsubscribes only while the account manager still exists.
        if (TibProxy.accountManager != null)
        {
            TibProxy.accountManager.onSettingsUpdatedEvent -= AccountManager_onSettingsUpdatedEvent;
        }
    }

    void OnDisable()
    {
        _mapCamera = null;
        _prevCameraSize = float.MinValue;
    }

    void AccountManager_onSettingsUpdatedEvent(object sender, SettingsUpdatedEventEventArgs e)
    {
        if (TibProxy.accountManager != null)
        {
            // Deactivating here triggers OnDisable, which clears the cached camera.
            gameObject.SetActive(TibProxy.accountManager.systemSettings.Gridlines);
        }
    }
}
