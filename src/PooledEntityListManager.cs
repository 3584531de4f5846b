/*
 * Drives the four on-screen entity list columns A to D, each a UnitCardCellPooledScrollView fed by
 * its own UnitCardCellInfoCollection. Setup waits until TibProxy, its game state and the player's
 * settings all exist, then binds every view to a fresh collection that carries the shared card
 * prefabs. After that, Update copies each column's enabled setting onto its view and publishes
 * whether any active column is scrolling. Every second frame it refreshes the active columns from
 * the matching local game state column. Login success and location changes only raise a flag, and
 * the next refresh consumes it to reset the lists' scroll positions.
 */
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.SettingsUI;
using UnityEngine;

public class PooledEntityListManager : MonoBehaviour {
    /// <summary>
    /// Static copy of the combined scrolling state, readable without a reference to this component;
    /// Update rewrites it every frame after setup.
    /// </summary>
    public static bool             isScrolling;
    public bool                    listIsScrolling;
    
    private static PooledEntityListManager                      _instance;
    private        bool                                         _isActiveListA;
    private        bool                                         _isActiveListB;
    private        bool                                         _isActiveListC;
    private        bool                                         _isActiveListD;
    private        UnitCardCellInfoCollection                   _listA_Data;
    private        UnitCardCellInfoCollection                   _listB_Data;
    private        UnitCardCellInfoCollection                   _listC_Data;
    private        UnitCardCellInfoCollection                   _listD_Data;

    private        bool                                         _isInitialized;
    /// <summary>
    /// Set by setup, by login and by location change; read and cleared by the next refresh in
    /// Update.
    /// </summary>
    private        bool                                         _resetScrollPosition;
    /// <summary>
    /// Frame number at or after which the next refresh may run.
    /// </summary>
    private        int                                          _nextUpdateFrame;

    public PooledEntityListManager Instance {
        get{
            return _instance;
        }
        private set{
            _instance = value;
        }
    }
    
    /// <summary>
    /// BindList copies these card prefabs into every column's collection during setup, so changing
    /// a field afterwards does not reach the collections.
    /// </summary>
    public Transform  prefAsteroidCard;
    public Transform  prefCapturePointCard;
    public Transform  prefCargoCard;
    public Transform  prefDefensePlatformCard;
    public Transform  prefFighterCard;
    public Transform  prefGarrisonCard;
    public Transform  prefIntradictorCard;
    public Transform  prefMinesCard;
    public Transform  prefNpcCard;
    public Transform  prefPlanetCard;
    public Transform  prefRepairDroneCard;
    public Transform  prefShipCard;
    public Transform  prefStarPortCard;
    
    
    public UnitCardCellPooledScrollView listA;
    public UnitCardCellPooledScrollView listB;
    public UnitCardCellPooledScrollView listC;
    public UnitCardCellPooledScrollView listD;

    public EntityListScaler entityListScaler;

    /// <summary>
    /// Each column flag setter stores the value and toggles the view's GameObject only when its
    /// active state differs, because Update assigns these flags every frame.
    /// </summary>
    public bool isActiveListA {
        get {
            return _isActiveListA;
        }
        set {
            _isActiveListA = value;
            if(listA.gameObject.activeSelf != _isActiveListA){
                listA.gameObject.SetActive(_isActiveListA);
            }
        }
    }

    public bool isActiveListB {
        get {
            return _isActiveListB;
        }
        set {
            _isActiveListB = value;
            if(listB.gameObject.activeSelf != _isActiveListB){
                listB.gameObject.SetActive(_isActiveListB);
            }
        }
    }

    public bool isActiveListC {
        get {
            return _isActiveListC;
        }
        set {
            _isActiveListC = value;
            if(listC.gameObject.activeSelf != _isActiveListC){
                listC.gameObject.SetActive(_isActiveListC);
            }
        }
    }

    public bool isActiveListD {
        get {
            return _isActiveListD;
        }
        set {
            _isActiveListD = value;
            if(listD.gameObject.activeSelf != _isActiveListD){
                listD.gameObject.SetActive(_isActiveListD);
            }
        }
    }


    /// <summary>
    /// Builds a new collection for one column, copies the prefab references into it and assigns it
    /// as the view's data. The caller keeps the collection through the out parameter for later
    /// refreshes.
    /// </summary>
    private void BindList(UnitCardCellPooledScrollView view, out UnitCardCellInfoCollection data){
        data = new UnitCardCellInfoCollection() {
            prefAsteroidCard          = prefAsteroidCard,
            prefCapturePointCard      = prefCapturePointCard,
            prefCargoCard             = prefCargoCard,
            prefDefensePlatformCard   = prefDefensePlatformCard,
            prefFighterCard           = prefFighterCard,
            prefGarrisonCard          = prefGarrisonCard,
            prefIntradictorCard       = prefIntradictorCard,
            prefMinesCard             = prefMinesCard,
            prefNpcCard               = prefNpcCard,
            prefPlanetCard            = prefPlanetCard,
            prefRepairDroneCard       = prefRepairDroneCard,
            prefShipCard              = prefShipCard,
            prefStarPortCard          = prefStarPortCard
        };

        view.data = data;
    }
    
    /// <summary>
    /// Returns without effect once setup is done or while any of the three TibProxy objects is
    /// missing, so Start and Update can both keep calling it.
    /// </summary>
    void TryInitialize(){
        if(_isInitialized) return;
        if(TibProxy.Instance == null || TibProxy.gameState == null || TibProxy.mySettings == null) return;

        BindList(listA, out _listA_Data);
        BindList(listB, out _listB_Data);
        BindList(listC, out _listC_Data);
        BindList(listD, out _listD_Data);

        // The first fill resets scroll positions; it is left to Update, which reads the column
        // flags first.
        _resetScrollPosition = true;

        _isInitialized = true;
    }

    /// <summary>
    /// Each handler is removed before it is added, so calling this on every OnEnable leaves one
    /// subscription per event. TibProxy.Instance and SectorMap.Instance are used without checks and
    /// must exist when the component is enabled.
    /// </summary>
    void RegisterEventHandlers () 
    {
        if(entityListScaler != null) {
            entityListScaler.onUpdateScale -= EntityListScaler_OnScaleChanged;
            entityListScaler.onUpdateScale += EntityListScaler_OnScaleChanged;
        }

        TibProxy.Instance.onLoginSuccessEvent -= TibProxy_OnLoginSuccessEventHandler;
        TibProxy.Instance.onLoginSuccessEvent += TibProxy_OnLoginSuccessEventHandler;

        TibProxy.Instance.onLocationChangedEvent -= TibProxy_OnLocationChangedEventHandler;
        TibProxy.Instance.onLocationChangedEvent += TibProxy_OnLocationChangedEventHandler;

        TibProxy.Instance.onDisconnectEvent -= TibProxy_OnDisconnectEventHandler;
        TibProxy.Instance.onDisconnectEvent += TibProxy_OnDisconnectEventHandler;

        SectorMap.Instance.controller.onScrollBegin -= SectorMap_OnScrollBeginEventHandler;
        SectorMap.Instance.controller.onScrollBegin += SectorMap_OnScrollBeginEventHandler;


        SectorMap.Instance.controller.onScrollEnd -= SectorMap_OnScrollEndEventHandler;
        SectorMap.Instance.controller.onScrollEnd += SectorMap_OnScrollEndEventHandler;
    }

    /// <summary>
    /// Removes the handlers that RegisterEventHandlers added, so the event sources no longer hold
    /// this destroyed component.
    /// </summary>
    void OnDestroy () 
    {
        if(entityListScaler != null) {
            entityListScaler.onUpdateScale -= EntityListScaler_OnScaleChanged;
        }

        TibProxy.Instance.onLoginSuccessEvent -= TibProxy_OnLoginSuccessEventHandler;
        TibProxy.Instance.onLocationChangedEvent -= TibProxy_OnLocationChangedEventHandler;
        TibProxy.Instance.onDisconnectEvent -= TibProxy_OnDisconnectEventHandler;
        SectorMap.Instance.controller.onScrollBegin -= SectorMap_OnScrollBeginEventHandler;
        SectorMap.Instance.controller.onScrollEnd -= SectorMap_OnScrollEndEventHandler;
    }

    /// <summary>
    /// Login success and location change both only request a scroll reset; the column data itself
    /// is refilled by the regular refresh.
    /// </summary>
    void TibProxy_OnLoginSuccessEventHandler (object sender, TheInfiniteBlack.Library.Client.Events.LoginSuccessEventArgs e)
    {
        _resetScrollPosition = true;
    }

    void TibProxy_OnLocationChangedEventHandler (object sender, TheInfiniteBlack.Library.Client.Events.LocationChangedEventArgs e)
    {
        _resetScrollPosition = true;
    }

    void TibProxy_OnEntityArriveEventHandler (object sender, TheInfiniteBlack.Library.Client.Events.EntityArriveEventArgs e)
    {

    }

    void TibProxy_OnEntityExitEventHandler (object sender, TheInfiniteBlack.Library.Client.Events.EntityExitEventArgs e)
    {

    }

    void TibProxy_OnDisconnectEventHandler (object sender, TheInfiniteBlack.Library.Client.Events.DisconnectEventArgs e)
    {

    }

    void SectorMap_OnScrollBeginEventHandler (object sender, EventArgs e)
    {
        
    }

    void SectorMap_OnScrollEndEventHandler (object sender, EventArgs e)
    {
        
    }


    void EntityListScaler_OnScaleChanged (object sender, EventArgs e)
    {
        
    }

    /// <summary>
    /// Refreshes only the columns whose flag is on, pairing A with ColumnA and so on, and passes
    /// resetPosition to each refreshed view. A column that is disabled during a reset refresh does
    /// not receive the reset, because Update clears the flag afterward.
    /// </summary>
    void RefreshActiveLists(TheInfiniteBlack.Library.Client.IGameState gameState, bool resetPosition){
        if(isActiveListA){
            _listA_Data.RefreshList(gameState.Local.ColumnA);
            listA.resetPosition = resetPosition;
        }

        if(isActiveListB){
            _listB_Data.RefreshList(gameState.Local.ColumnB);
            listB.resetPosition = resetPosition;
        }

        if(isActiveListC){
            _listC_Data.RefreshList(gameState.Local.ColumnC);
            listC.resetPosition = resetPosition;
        }
        
        if(isActiveListD){
            _listD_Data.RefreshList(gameState.Local.ColumnD);
            listD.resetPosition = resetPosition;
        }

    }
    
    /// <summary>
    /// Registers this object as the one returned by Instance; a later manager's Awake would replace
    /// it.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }
    
    /// <summary>
    /// Start tries setup once, so a game state that is already ready binds the lists before the
    /// first Update.
    /// </summary>
    void Start()
    {
        if (!_isInitialized)
        {
            TryInitialize();
        }
    }

    void OnEnable () {
        RegisterEventHandlers();
    }
    
    void Update()
    {
        // Without a proxy or a game state nothing runs, including the column flag and scroll
        // updates.
        if (TibProxy.Instance == null || TibProxy.gameState == null) return;
        
        // The frame that completes setup returns early, so the first refresh happens on a later
        // frame.
        if(!_isInitialized)
        {
            TryInitialize();
            return;
        }

        isActiveListA = TibProxy.mySettings.EntityList.ColumnA.Enabled;
        isActiveListB = TibProxy.mySettings.EntityList.ColumnB.Enabled;
        isActiveListC = TibProxy.mySettings.EntityList.ColumnC.Enabled;
        isActiveListD = TibProxy.mySettings.EntityList.ColumnD.Enabled;

        // Disabled columns are ignored here even if their view still reports scrolling.
        isScrolling = 
            (isActiveListA && listA.isScrolling) ||
            (isActiveListB && listB.isScrolling) ||
            (isActiveListC && listC.isScrolling) ||
            (isActiveListD && listD.isScrolling)
        ;

        listIsScrolling = isScrolling;
        
        // Refresh runs every second frame: a refresh on frame 40 sets the next to 42, so frame 41
        // returns here and frame 42 refreshes again.
        if(_nextUpdateFrame > Time.frameCount) return;
        RefreshActiveLists(TibProxy.gameState, _resetScrollPosition);
        // This one refresh consumes the reset request; later refreshes keep the current scroll
        // positions until something sets the flag again.
        _resetScrollPosition = false;
        _nextUpdateFrame = Time.frameCount + 2;
    }
}
