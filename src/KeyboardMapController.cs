/*
 * Turns keyboard input on the sector map into game actions. Each Update reads the named input axes
 * as true or false and assigns them to setter properties, which compare each value with the state
 * stored from the previous frame. Most keys act once, on release, when the stored value goes from
 * true to false. Enter acts once on press, and the two zoom keys act on every frame they are held.
 * A direction release plots a one-step course through DoJump; other keys pause or resume the
 * course, buy repairs or jumps, toggle the universe view or open dialogs. Polling stops while the
 * sector map camera is missing or disabled, and OnDisable pushes every key back to released.
 */
using UnityEngine;
using System;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;

public class KeyboardMapController : PreInstantiatedSingleton<KeyboardMapController>
{

    /// <summary>
    /// One value per neighbouring sector; DoJump maps each value to the matching neighbour of the
    /// player's location.
    /// </summary>
    enum JumpDirection
    {
        North, Northeast, East, Southeast, South, Southwest, West, Northwest
    }

    /// <summary>
    /// Passed unchanged to ZoomIn or ZoomOut on every frame a zoom key is held, so the total zoom
    /// grows with how long the key is held.
    /// </summary>
    public float mapZoomDelta;

    // Stores whether the directional keys were pressed during the previous frame.
    private bool _isPressedNorth = false;
    private bool _isPressedNortheast = false;
    private bool _isPressedEast = false;
    private bool _isPressedSoutheast = false;
    private bool _isPressedSouth = false;
    private bool _isPressedSouthwest = false;
    private bool _isPressedWest = false;
    private bool _isPressedNorthwest = false;
    private bool _isPressedMapZoomIn = false;
    private bool _isPressedMapZoomOut = false;
    private bool _isEnterPressed = false;
    private bool _isPressedJump = false;
    /// <summary>
    /// While this is true, Update stops reading the MapZoom axis, so zoom state set by MapZoomIn or
    /// MapZoomOut is not overwritten by an idle axis on the next frame. Only MapZoomEnd clears it.
    /// </summary>
    private bool _overrideMapZoomAxis = false;
    /// <summary>
    /// Looked up once in Start. If it stays null, Update returns before reading any input.
    /// </summary>
    private Camera _mapCamera;
    private bool _isPressedBlackDollarRepair = false;
    private bool _isPressedMetalRepair = false;
    private bool _isPressedStarportRepair = false;
    private bool _isPressedEarthJump = false;
    private bool _isPressedCorpJump = false;
    private bool _isPressedRiftJump = false;
    private bool _isPressedUniverseQuickView = false;
    private bool _isPressedBlackDollarMenu = false;

    /// <summary>
    /// Wraps the behaviour's enabled flag. Setting it to false makes Unity call OnDisable, which
    /// releases every held key.
    /// </summary>
    public bool isEnabled
    {
        get { return base.enabled; }
        set { base.enabled = value; }
    }

    /// <summary>
    /// The other seven direction setters follow the same pattern. An unchanged value returns at
    /// once, and only a change from true to false jumps, so a key held for many frames gives one
    /// jump, made when it is let go.
    /// </summary>
    private bool isPressedNorth
    {
        set
        {
            if (value == _isPressedNorth) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.North);
            }
            _isPressedNorth = value;
        }
    }

    private bool isPressedNortheast
    {
        set
        {
            if (value == _isPressedNortheast) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.Northeast);
            }
            _isPressedNortheast = value;
        }
    }

    private bool isPressedEast
    {
        set
        {
            if (value == _isPressedEast) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.East);
            }
            _isPressedEast = value;
        }
    }

    private bool isPressedSoutheast
    {
        set
        {
            if (value == _isPressedSoutheast) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.Southeast);
            }
            _isPressedSoutheast = value;
        }
    }

    private bool isPressedSouth
    {
        set
        {
            if (value == _isPressedSouth) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.South);
            }
            _isPressedSouth = value;
        }
    }

    private bool isPressedSouthwest
    {
        set
        {
            if (value == _isPressedSouthwest) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.Southwest);
            }
            _isPressedSouthwest = value;
        }
    }

    public bool isPressedWest
    {
        set
        {
            if (value == _isPressedWest) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.West);
            }
            _isPressedWest = value;
        }
    }

    private bool isPressedNorthwest
    {
        set
        {
            if (value == _isPressedNorthwest) {
                return;
            }
            if (!value) {
                DoJump(JumpDirection.Northwest);
            }
            _isPressedNorthwest = value;
        }
    }

    private bool isPressedMapZoomIn
    {
        set
        {
            // ZoomEnd is sent only when this key goes from held to released while the opposite key
            // is not held.
            if (_isPressedMapZoomIn && !_isPressedMapZoomOut && !value)
            {
                PreInstantiatedSingleton<SectorMap>.Instance.controller.ZoomEnd();
            }

            _isPressedMapZoomIn = value;

            // This is not edge-triggered: every assignment of true issues another ZoomIn. For
            // example, an axis held at 1 for three frames gives three ZoomIn calls of
            // mapZoomDelta, then one ZoomEnd on the frame the axis returns to 0.
            if (_isPressedMapZoomIn)
            {
                PreInstantiatedSingleton<SectorMap>.Instance.controller.ZoomIn(mapZoomDelta);
            }
        }
    }

    private bool isPressedMapZoomOut
    {
        set
        {
            if (_isPressedMapZoomOut && !_isPressedMapZoomIn && !value)
            {
                PreInstantiatedSingleton<SectorMap>.Instance.controller.ZoomEnd();
            }

            _isPressedMapZoomOut = value;

            if (_isPressedMapZoomOut)
            {
                PreInstantiatedSingleton<SectorMap>.Instance.controller.ZoomOut(mapZoomDelta);
            }
        }
    }

    /// <summary>
    /// Zoom-in is set before zoom-out is cleared. If zoom-out was held, its setter then sees
    /// zoom-in already held and sends no ZoomEnd between the two directions. Because the override
    /// flag stops Update from re-running the setter, each call issues one ZoomIn.
    /// </summary>
    public void MapZoomIn()
    {
        isPressedMapZoomIn = true;
        isPressedMapZoomOut = false;

        _overrideMapZoomAxis = true;
    }

    /// <summary>
    /// Mirror of MapZoomIn with the directions swapped.
    /// </summary>
    public void MapZoomOut()
    {
        isPressedMapZoomOut = true;
        isPressedMapZoomIn = false;

        _overrideMapZoomAxis = true;
    }

    /// <summary>
    /// Clears the fields directly rather than through the setters, so exactly one ZoomEnd is sent
    /// here whatever was held. The MapZoom axis is read again from the next Update.
    /// </summary>
    public void MapZoomEnd()
    {
        _overrideMapZoomAxis = false;

        _isPressedMapZoomOut = false;
        _isPressedMapZoomIn = false;

        PreInstantiatedSingleton<SectorMap>.Instance.controller.ZoomEnd();
    }

    /// <summary>
    /// Unlike the other keys, this one acts on the change to pressed, once per press.
    /// </summary>
    private bool isEnterPressed
    {
        set
        {
            if (_isEnterPressed == value)
            {
                return;
            }

            _isEnterPressed = value;

            if (_isEnterPressed)
            {
                // When opening the chat dialog, clear any UI objects that were selected in the leave game message
                if (UICamera.selectedObject != null) {
                    UICamera.selectedObject = null;
                }

                // We don't want to zoom in or out when the chat box is open
                MapZoomEnd();

                DialogManager.ShowDialog<ChatDialog>(false);
            }
        }
    }

    /// <summary>
    /// On release with a non-empty course, this toggles between paused and resumed. With an empty
    /// course, the release only updates the stored state.
    /// </summary>
    private bool isPressedJump
    {
        set
        {
            if (value == _isPressedJump)
            {
                return;
            }

            if (!value)
            {
                var course = TibProxy.gameState.Course;

                var isCourseSet = (course.Count > 0);

                if (isCourseSet)
                {
                    if (course.Paused)
                    {
                        course.Resume();
                    }
                    else
                    {
                        course.Pause();
                    }
                }
            }

            _isPressedJump = value;
        }
    }

    /// <summary>
    /// Each setter from here through the BlackDollar menu follows the direction-key pattern and
    /// acts once, on release.
    /// </summary>
    private bool isPressedBlackDollarRepair
    {
        set
        {
            if (value == _isPressedBlackDollarRepair)
            {
                return;
            }

            if (!value)
            {
                // Full repair is bought as a purchase item, whereas the metal and starport keys go
                // through DoRepair and DoRepairWith.
                TibProxy.gameState.DoPurchase(TheInfiniteBlack.Library.PurchaseItem.FullRepair);
            }
            _isPressedBlackDollarRepair = value;
        }
    }

    private bool isPressedMetalRepair
    {
        set
        {
            if (value == _isPressedMetalRepair)
            {
                return;
            }

            if (!value)
            {
                // Repairs the player's own ship.
                TibProxy.gameState.DoRepair(TibProxy.gameState.MyShip);
            }
            _isPressedMetalRepair = value;
        }
    }

    private bool isPressedStarportRepair
    {
        set
        {
            if (value == _isPressedStarportRepair)
            {
                return;
            }

            if (!value)
            {
                var starport = TibProxy.gameState.Local.StarPort;
                // Without a starport the release is still recorded and nothing is repaired.
                if (starport != null) { TibProxy.gameState.DoRepairWith(starport); }
            }
            _isPressedStarportRepair = value;
        }
    }

    private bool isPressedEarthJump
    {
        set
        {
            if (value == _isPressedEarthJump)
            {
                return;
            }

            if (!value)
            {
                // Earth, corp and rift jumps are each bought through DoPurchase with their own
                // purchase item.
                TibProxy.gameState.DoPurchase(TheInfiniteBlack.Library.PurchaseItem.EarthJump);
            }
            _isPressedEarthJump = value;
        }
    }

    private bool isPressedCorpJump
    {
        set
        {
            if (value == _isPressedCorpJump)
            {
                return;
            }

            if (!value)
            {
                TibProxy.gameState.DoPurchase(TheInfiniteBlack.Library.PurchaseItem.CorpJump);
            }
            _isPressedCorpJump = value;
        }
    }

    private bool isPressedRiftJump
    {
        set
        {
            if (value == _isPressedRiftJump)
            {
                return;
            }

            if (!value)
            {
                TibProxy.gameState.DoPurchase(TheInfiniteBlack.Library.PurchaseItem.RiftJump);
            }
            _isPressedRiftJump = value;
        }
    }

    private bool isPressedUniverseQuickView
    {
        set
        {
            if (value == _isPressedUniverseQuickView)
            {
                return;
            }

            if (!value)
            {
                // Each release flips the sector map's universe view.
                PreInstantiatedSingleton<SectorMap>.Instance.ToggleUniverseView();
            }
            _isPressedUniverseQuickView = value;
        }
    }

    private bool isPressedBlackDollarMenu
    {
        set
        {
            if (value == _isPressedBlackDollarMenu)
            {
                return;
            }

            if (!value)
            {
               DialogManager.ShowDialog<BlackDollarPurchasesDialog>(false);
            }

            _isPressedBlackDollarMenu = value;
        }
    }

    void Start()
    {
        // Takes the first Camera found under the SectorMap singleton's object; Update's early
        // return depends on it.
        _mapCamera = PreInstantiatedSingleton<SectorMap>.Instance.GetComponentInChildren<Camera>();
    }

    /// <summary>
    /// Clearing the keys through their setters means a key held while the component is disabled
    /// runs its release action right now, and a held zoom key sends ZoomEnd.
    /// </summary>
    void OnDisable()
    {
        isPressedNorth = false;
        isPressedNortheast = false;
        isPressedEast = false;
        isPressedSoutheast = false;
        isPressedSouth = false;
        isPressedSouthwest = false;
        isPressedWest = false;
        isPressedNorthwest = false;
        isPressedMapZoomIn = false;
        isPressedMapZoomOut = false;
        isPressedJump = false;
        // Releasing Enter here runs no action, since Enter acts only on press. It only resets the
        // stored state so the next press is detected.
        isEnterPressed = false;
        isPressedBlackDollarRepair = false;
        isPressedMetalRepair = false;
        isPressedStarportRepair = false;
        isPressedEarthJump = false;
        isPressedCorpJump = false;
        isPressedRiftJump = false;
        isPressedUniverseQuickView = false;
        isPressedBlackDollarMenu = false;
    }

    void Update()
    {
        // If the map camera is disabled, we may be entering info for another player or viewing a fleet, so do not move.
        if(_mapCamera == null || !_mapCamera.enabled)
        {
            return;
        }

        // Only an axis value above zero counts as held. A negative value on these axes is treated
        // as released.
        isPressedNorth = (Input.GetAxis("North") > 0.0f);
        isPressedNortheast = (Input.GetAxis("Northeast") > 0.0f);
        isPressedEast = (Input.GetAxis("East") > 0.0f);
        isPressedSoutheast = (Input.GetAxis("Southeast") > 0.0f);
        isPressedSouth = (Input.GetAxis("South") > 0.0f);
        isPressedSouthwest = (Input.GetAxis("Southwest") > 0.0f);
        isPressedWest = (Input.GetAxis("West") > 0.0f);
        isPressedNorthwest = (Input.GetAxis("Northwest") > 0.0f);

        if (!_overrideMapZoomAxis)
        {
            // One MapZoom axis drives both keys: positive zooms in, negative zooms out, and zero
            // releases both. For example, an axis value of -0.3 sets zoom-in false and zoom-out
            // true, and ZoomOut is issued.
            isPressedMapZoomIn = (Input.GetAxis("MapZoom") > 0.0f);
            isPressedMapZoomOut = (Input.GetAxis("MapZoom") < 0.0f);
        }

        isPressedJump = (Input.GetAxis("Jump") > 0.0f);
        // Enter counts as held while either Enter key is down, or when the text typed this frame
        // is exactly a newline.
        isEnterPressed = ((Input.GetKey(KeyCode.KeypadEnter)) || (Input.GetKey(KeyCode.Return)) || (Input.inputString == System.Environment.NewLine));

        isPressedBlackDollarRepair = (Input.GetAxis("BlackDollar Repair") > 0.0f);
        isPressedMetalRepair = (Input.GetAxis("Metal Repair") > 0.0f);
        isPressedStarportRepair = (Input.GetAxis("Starport Repair") > 0.0f);

        isPressedEarthJump = (Input.GetAxis("Earth Jump") > 0.0f);
        isPressedCorpJump = (Input.GetAxis("Corp Jump") > 0.0f);
        isPressedRiftJump = (Input.GetAxis("Rift Jump") > 0.0f);
        isPressedUniverseQuickView = (Input.GetAxis("Universe Quick View") > 0.0f);
        isPressedBlackDollarMenu = (Input.GetAxis("BlackDollar Menu") > 0.0f);
    }

    /// <summary>
    /// Hands the chosen neighbour of the current location to Course.Set.
    /// </summary>
    private static void DoJump(JumpDirection direction)
    {
        var gs = TibProxy.gameState;
        switch (direction)
        {
            case JumpDirection.North:
                gs.Course.Set(gs.MyLoc.N);
                break;

            case JumpDirection.Northeast:
                gs.Course.Set(gs.MyLoc.NE);
                break;

            case JumpDirection.East:
                gs.Course.Set(gs.MyLoc.E);
                break;

            case JumpDirection.Southeast:
                gs.Course.Set(gs.MyLoc.SE);
                break;

            case JumpDirection.South:
                gs.Course.Set(gs.MyLoc.S);
                break;

            case JumpDirection.Southwest:
                gs.Course.Set(gs.MyLoc.SW);
                break;

            case JumpDirection.West:
                gs.Course.Set(gs.MyLoc.W);
                break;

            case JumpDirection.Northwest:
                gs.Course.Set(gs.MyLoc.NW);
                break;
        }

        // Resume runs for every direction, so a course that the Jump key left paused is resumed
        // after a direction jump.
        gs.Course.Resume();
    }
}
