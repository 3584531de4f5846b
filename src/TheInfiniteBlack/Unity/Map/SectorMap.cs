/*
 * Builds the star map as an 8 by 8 grid of sections, converts between sector indices and world
 * positions, and hands out pooled per-sector overlays for player lists and countdown timers. Start
 * can launch a coroutine that builds shared sector geometry, creates one section per frame while
 * updating loadProgress, and then asks SceneManager to go to the login scene. OnEnable subscribes
 * to location and disconnect events and starts a loop that calls OnUpdate on each section once the
 * player is logged in and the first location change has initialized the map. A disconnect clears
 * that flag and resets each section, so the next location change sets the map up again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using AdvancedInspector;

using PathologicalGames;

using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity.UI;


namespace TheInfiniteBlack.Unity.Map
{
    [RequireComponent(typeof(SectorMapController))]
	[AdvancedInspector]
    public class SectorMap : PreInstantiatedSingleton<SectorMap> 
    {
		#region unity inspector properties
		[Inspect(0)]
		[Group("Map Config", Expandable = false, Priority = 10)]
        public SectorMapController controller;

		[Group("Map Config")]
		[Inspect(1)]
		public GameObject mapRoot;

        [Group("Map Config")]
		[Inspect(2)]
        public int spriteSize;

        [Inspect(3)]
        [Group("Map Config")]
        public float tileSize;

        [Inspect(4)]
        [Group("Map Config")]
        public float tileZ = 1f;

        [Group("Map Config")]
		[Inspect(5)]
        public UIAtlas tileAtlas;

        [Group("Map Config")]
		[Inspect(6)]
        public string[] mapLayers;

        [Group("Map Config")]
        [Inspect(7)]
		public bool initializeSectorsOnStart = true;

		[Inspect(0)]
		[Group("Player List Config", Expandable = false, Priority = 20)]
        public Transform playerListPrefab;

        [Group("Player List Config")]
		[Inspect(1)]
		public SpawnPool playerListPool;

		[Inspect(2)]
		[Group("Player List Config")]
        public float playerListScale = 0.005f;
			
		[Inspect(3)]
		[Group("Player List Config")]
		public Vector3 playerListOffset;

		[Inspect(0)]
		[Group("Timer Config", Expandable = false, Priority = 30)]
		public Transform countdownTimerPrefab;

		[Group("Timer Config")]
		[Inspect(1)]
		public SpawnPool countdownTimerPool;

		[Inspect(2)]
		[Group("Timer Config")]
		public float countdownTimerScale = 0.005f;

		[Inspect(3)]
		[Group("Timer Config")]
		public Vector3 countdownTimerOffset;

        [HideInInspector] public float totalLoadTime;
        [HideInInspector] public float loadProgress;
		#endregion

		#region properties
		/// <summary>
		/// Gets or sets a value indicating whether map displays
		/// the TiB universe or rift space.
		/// </summary>
		public bool riftSpace
		{
			get { return _riftSpace; }
			set
			{
				// Only a real change reaches SkyboxManager, so setting the same value again does
				// no work.
				if (value == _riftSpace) {
					return;
				}

				_riftSpace = value;

				// The field is still updated when no SkyboxManager exists, so the map keeps the
				// new view even without a skybox.
				if (SkyboxManager.Instance == null) {
					return;
				}

				SkyboxManager.Instance.UpdateUniverseBackground(_riftSpace);
			}
		}
		#endregion

		#region public interface
		public void ToggleUniverseView()
		{
			riftSpace = !_riftSpace;
		}

		public void WorldCoordsToSectorCoords(Vector3 worldCoords, out int localX, out int localY)
		{
			var localPosition = transform.InverseTransformPoint(worldCoords);

			// Local y is negated because sector rows grow downward. With tileSize 2, the local
			// point (4.2, -6.1) gives sector (2, 3).
			localX = Mathf.RoundToInt(localPosition.x / tileSize);
			localY = Mathf.RoundToInt(-localPosition.y / tileSize);
		}

		public Vector3 SectorCoordsToWorldCoords(int sectorX, int sectorY)
		{
			var localPosition = SectorCoordsToMapCoords(sectorX, sectorY);
			// Map coordinates have y growing down, so y is flipped before the map's transform
			// (including its scale) is applied. With tileSize 2, sector (3, 4) gives map (6, 8, 0)
			// and local (6, -8, 0).
			return transform.TransformPoint(localPosition.x, -localPosition.y, localPosition.z);
		}

		public Vector3 SectorCoordsToMapCoords(int sectorX, int sectorY)
		{
			var localX = sectorX * tileSize;
			var localY = sectorY * tileSize;

			// The result is not flipped or transformed and z is always zero; only
			// SectorCoordsToWorldCoords turns it into a world position.
			return new Vector3(localX, localY, 0f);
		}

		public void ReleasePlayerList(SectorPlayerList list)
		{
			playerListPool.Despawn(list.transform);
		}

		public SectorPlayerList BuildPlayerList(MapSector sector)
		{
			var sectorCoords = SectorCoordsToWorldCoords(sector.x, sector.y);

			var spawnPoolTransform = playerListPool.transform;
			// The list spawns at the sector's world position under the pool's transform. The
			// offset then shifts it in that parent's local space and the scale replaces the
			// prefab's own scale. The caller gives it back through ReleasePlayerList.
			var playerListTransform = playerListPool.Spawn(playerListPrefab, sectorCoords, Quaternion.identity, spawnPoolTransform);
			playerListTransform.localPosition += playerListOffset;
			playerListTransform.localScale = new Vector3(playerListScale, playerListScale, playerListScale);

			return playerListTransform.GetComponent<SectorPlayerList>();
		}

		public SectorCountdownTimer AcquireCountdownTimer(MapSector sector)
		{
			var sectorCoords = SectorCoordsToWorldCoords(sector.x, sector.y);

			// This follows the same spawn, offset and scale steps as BuildPlayerList, using the
			// timer pool; it is paired with ReleaseCountdownTimer.
			var timerTransform = countdownTimerPool.Spawn(countdownTimerPrefab, sectorCoords, Quaternion.identity
				, countdownTimerPool.transform);
			timerTransform.localPosition += countdownTimerOffset;
			timerTransform.localScale = new Vector3(countdownTimerScale, countdownTimerScale, countdownTimerScale);

			return timerTransform.GetComponent<SectorCountdownTimer>();
		}

		public void ReleaseCountdownTimer(SectorCountdownTimer countdownTimer)
		{
			countdownTimerPool.Despawn(countdownTimer.transform);
		}

		public bool isInitialized
		{
			get { return _isMapInitialized; }
		}
		#endregion

		#region internals
		/// <summary>
		/// The capacity of 64 matches the 8 by 8 sections that BuildSectorsCoroutine adds in
		/// row-major order.
		/// </summary>
		private readonly List<MapSection> _sections = new List<MapSection>(64);
		private bool _riftSpace;
        private bool _isMapInitialized;
        private bool _isBuildingMap;
		/// <summary>
		/// This stops OnEnable from starting a second update loop; OnDisable and a disconnect clear
		/// it.
		/// </summary>
		private bool _mapupdateIsRunning;

		private void RegisterEventHandlers()
		{
			// Removing before adding keeps each handler subscribed only once, even when OnEnable
			// runs repeatedly.
			TibProxy.Instance.onLocationChangedEvent -= TibProxy_onLocationChangedEvent;
			TibProxy.Instance.onLocationChangedEvent += TibProxy_onLocationChangedEvent;

			TibProxy.Instance.onDisconnectEvent -= TibProxy_onDisconnectEvent;
			TibProxy.Instance.onDisconnectEvent += TibProxy_onDisconnectEvent;
		}
		
		private void UnregisterEventHandlers()
		{
			TibProxy.Instance.onLocationChangedEvent -= TibProxy_onLocationChangedEvent;
			TibProxy.Instance.onDisconnectEvent -= TibProxy_onDisconnectEvent;
		}

		private void TibProxy_onLocationChangedEvent(object sender, LocationChangedEventArgs e)
        {
			if (_sections == null) {
				return;
			}

            if (_isMapInitialized) {
				return;
			}
            
			if (!_isMapInitialized)  {
				// Only the first location change after startup or a disconnect gets past the check
				// above; it turns on the camera and moves it to the player's sector.
				if (!controller.isCameraActive) {
					controller.isCameraActive = true;
				}
				
				_isMapInitialized = true;
				controller.SnapToSector(TibProxy.gameState.MyLoc);
                _riftSpace = !TibProxy.gameState.MyLoc.Rift;
				controller.TranslateToPlayerSector(false);
			}
		}

        private void TibProxy_onDisconnectEvent(object sender, DisconnectEventArgs e)
        {
			// Clearing these flags makes the update loop skip its work until a location change
			// initializes the map again.
			_mapupdateIsRunning = false;

			_isMapInitialized = false;
			controller.isCameraActive = false;

			if (_sections == null) {
				return;
			}

			for(var i = 0; i < _sections.Count; i++) {
				_sections[i].ResetState();
			}
        }

		private void Start()
		{
			// The component required by the class attribute replaces whatever controller was
			// assigned in the inspector.
			controller = GetComponent<SectorMapController>();
			
			_isMapInitialized = false;
			loadProgress = 0f;
			totalLoadTime = 0f;
			riftSpace = false;
			controller.isCameraActive = false;

			if (initializeSectorsOnStart) {
				StartCoroutine(BuildSectorsCoroutine());
			}
		}

		private void OnEnable()
		{
			// OnEnable runs before Start, so any coroutines on this component are stopped before
			// the single update loop starts.
			StopAllCoroutines();

			RegisterEventHandlers();

			StartCoroutine(UpdateMapSectionsCoroutine());
		}

		private void OnDisable()
		{
			UnregisterEventHandlers();

			_mapupdateIsRunning = false;
		}

		private IEnumerator BuildSectorsCoroutine()
		{
			// _isBuildingMap is never cleared, so the map is built at most once per instance.
			if (_isBuildingMap) {
				yield break;
			}

			_isBuildingMap = true;

			yield return new WaitForEndOfFrame();

			var mapSize = 8;
			var sectionSize = 10;

			var sectorMargin = Vector3.zero;
			
			// loaded is a float, so loadProgress is a fraction: after 16 of the 64 sections it is
			// 0.25.
			var totalSize = mapSize * mapSize;
			var loaded = 0f;
			var loadTime = 0f;

			var builder = new SectorGeometryBuilder(tileAtlas, mapLayers, tileSize, spriteSize);

			yield return new WaitForEndOfFrame();

			// The geometry is built once and shared by every section created below.
			yield return StartCoroutine(builder.CreateSectorGeometryCoroutine());
			
			var sectionPos = transform.localPosition;
			var idx = 0;
			for(var y = 0; y < mapSize; y++) {
				for(var x = 0; x < mapSize; x++) {
					var section = MapSection.Create(mapRoot, builder, sectionPos, sectorMargin, sectionSize, x, y);
					section.name = idx + " - " + section.name;

					_sections.Add(section);

					var deltaX = sectionSize * tileSize;
					// Each section is placed sectionSize * tileSize to the right of the previous
					// one; with tileSize 2 that step is 20 units.
					sectionPos += new Vector3(deltaX, 0f, 0f);

					loaded++;
					loadProgress = loaded / totalSize;

					yield return new WaitForEndOfFrame();

					idx++;
				}

				var deltaY = -((y + 1)) * (sectionSize * tileSize);
				// After row y the position returns to the left edge and moves down (y + 1) section
				// heights, so after row 0 it is 20 units lower when tileSize is 2.
				sectionPos = transform.localPosition + new Vector3(0f, deltaY, 0f);
				loadProgress = loaded / totalSize;
				// loadTime adds RealTime.deltaTime once per row, not once per frame.
				loadTime += RealTime.deltaTime;
			}

			yield return new WaitForEndOfFrame();

			totalLoadTime = loadTime;

			if (SceneManager.Instance != null) {
				SceneManager.Instance.GotoLoginScene();
			}
		}

		private IEnumerator UpdateMapSectionsCoroutine()
		{
			if (_mapupdateIsRunning) {
				yield break;
			}

			_mapupdateIsRunning = true;

			while (true) {
				// The loop runs once at the end of each frame, forever. It skips a frame when the
				// player is not logged in, the map is not initialized, or the controller is
				// missing or its camera is disabled.
				yield return new WaitForEndOfFrame();

				if ((TibProxy.gameState == null) || (!TibProxy.gameState.IsLoggedIn)) {
					continue;
				}

				if (!_isMapInitialized) {
					continue;
				}

				if ((!controller) || (!controller.mapCamera.enabled)) {
					continue;
				}

				for(var i = 0; i < _sections.Count; i++) {
					_sections[i].OnUpdate(riftSpace);
				}
			}
		}
		#endregion
    }
}
