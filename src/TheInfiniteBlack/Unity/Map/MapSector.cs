/*
 * Computes, for one map grid cell, the ordered names of the layers the map draws, and manages the
 * cell's pooled player-name list and countdown label. OnUpdate first refreshes static game-state
 * fields shared by every instance, at most once per frame. It then looks up the cell's Sector in
 * normal or rift space by x and y and rebuilds the whole layer stack. Finally it commits the stack
 * to the layer-state object supplied by the geometry builder. ResetState clears both the instance
 * and the shared cache, so the next OnUpdate reads everything again.
 */
using AdvancedInspector;
using System;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Map
{
    [AdvancedInspector]
    public class MapSector
    {
        //
        // Each map sector maintains a set of information we use to update the layer stack for
        // rendering, in addition to SectorPlayerList and SectorCountdownTimer.
        //
        // This information is contained in _layerState, which maintains an ordered set of layers.
        //
        // This process always rebuilds the entire set of layers from each update.
        //

        private static bool _globalStateValid;
        /// <summary>
        /// These fields form a static cache shared by all instances. SetGlobalState fills them, and
        /// they count only while _globalStateValid is true.
        /// </summary>
        private static IGameState _gameState;
        private static Sector _myLoc;
        private static ClientPlayer _myPlayer;
        private static ClientCorporation _myCorp;
        private static ClientAlliance _myAlliance;
        private static CourseController _course;

        public readonly int x;
        public readonly int y;
        private Sector _sector;
        private SectorPlayerList _playerList;
        private SectorCountdownTimer _countdownTimer;

        /// <summary>
        /// Receives PushLayer calls during a rebuild and a single CommitState at its end. It comes
        /// from the builder in Build and is never replaced.
        /// </summary>
        private readonly IMapNodeLayerState _layerState;

        private MapSector(int sectorX, int sectorY, IMapNodeLayerState layerStateInstance)
        {
            x = sectorX;
            y = sectorY;
            _layerState = layerStateInstance;
        }

        /// <summary>
        /// Frame number of the last global refresh. Frame counts are never negative, so
        /// int.MinValue matches no real frame and forces a refresh.
        /// </summary>
        private static int _globalStateChangeFrame = int.MinValue;

        /// <summary>
        /// The only way to create a MapSector, because the constructor is private.
        /// </summary>
        public static MapSector Build(IMapNodeGeometryBuilder builder, int sectorX, int sectorY)
        {
            return new MapSector(sectorX, sectorY, builder.GetLayerStateInstance());
        }

        /// <summary>
        /// The frame number is recorded before any check. A failed check therefore leaves
        /// _globalStateValid false for the rest of this frame, and every sector's OnUpdate returns
        /// early until the next frame tries again.
        /// </summary>
        private static void SetGlobalState()
        {
            // We can be called from multiple MapSector instances per update; use the
            // frame counter for the once per frame state update checks.
            if (_globalStateChangeFrame == Time.frameCount)
            {
                return;
            }

            _globalStateChangeFrame = Time.frameCount;

            // Is there a singleton initialized?
            if (SectorMap.Instance == null || !SectorMap.Instance.isInitialized)
            {
                _globalStateValid = false;
                return;
            }

            // Do we have game state?
            _gameState = TibProxy.gameState;
            if (_gameState == null)
            {
                _globalStateValid = false;
                return;
            }

            _myPlayer = _gameState.MyPlayer;
            if (_myPlayer == null)
            {
                _globalStateValid = false;
                return;
            }

            _myLoc = _gameState.MyLoc;
            if (_myLoc == null)
            {
                _globalStateValid = false;
                return;
            }

            // Corporation and alliance may be null. UpdateTileLayer treats null as "not a member"
            // and shows the red tile for controlled sectors.
            _course = _gameState.Course;
            _myCorp = _myPlayer.MyCorporation;
            _myAlliance = _myPlayer.MyAlliance;

            _globalStateValid = true;
        }

        /// <summary>
        /// Returns the player list to its pool, clears the shared cache and the layer state, and
        /// forgets the cached sector. The cache is static, so resetting any one sector makes every
        /// sector read game state again on its next OnUpdate.
        /// </summary>
        public void ResetState()
        {
            if (_playerList)
            {
                SectorMap.Instance.playerListPool.Despawn(_playerList.transform);
                _playerList = null;
            }

            // Reset global state names, which may change when re-entering tib.
            _globalStateChangeFrame = int.MinValue;
            _globalStateValid = false;
            _gameState = null;
            _myLoc = null;
            _myPlayer = null;
            _myCorp = null;

            // Clear layer state.
            _layerState.ResetState();

            // Clear sector cached data.
            _sector = null;
        }

        /// <summary>
        /// Keeps a player list only while the sector has ships. A list is built on demand and
        /// refreshed with the current players on each update, and it is released once the count
        /// drops to zero.
        /// </summary>
        private void UpdatePlayerList(bool sectorContainsPlayers)
        {
            if (sectorContainsPlayers)
            {
                // Create a player list if the sector has players and we don't
                // have a player list built for this sector yet.
                if (!_playerList)
                {
                    _playerList = SectorMap.Instance.BuildPlayerList(this);
                }

                _playerList.UpdatePlayerNames(_sector.Players);
            }
            else
            {
                // No players in this sector, get rid of any player list.
                if (_playerList == null)
                {
                    return;
                }

                SectorMap.Instance.ReleasePlayerList(_playerList);

                _playerList = null;
            }
        }

        /// <summary>
        /// Example: StatusTimeSeconds of 42 acquires a timer if none is held and shows "42". Once
        /// the value reaches 0 or below, the held timer is released. With no timer and no time
        /// left, nothing happens.
        /// </summary>
        private void UpdateCountdownTimer()
        {
            if (_countdownTimer != null
                && _sector.StatusTimeSeconds <= 0)
            {
                SectorMap.Instance.ReleaseCountdownTimer(_countdownTimer);
                _countdownTimer = null;
            }
            else if (_sector.StatusTimeSeconds > 0)
            {
                // Abuse this branch to get the timer (if it was null).
                if (_countdownTimer == null)
                {
                    _countdownTimer = SectorMap.Instance.AcquireCountdownTimer(this);
                }

                _countdownTimer.text = _sector.StatusTimeSeconds.ToString();
            }
        }

        /// <summary>
        /// Adds at most one invasion layer, chosen by status. Any other status adds none.
        /// </summary>
        private void UpdateInvasionLayer()
        {
            switch (_sector.Status)
            {
                case SectorStatus.Invade:
                    _layerState.PushLayer(@"map_invasion_pirate");
                    break;
                case SectorStatus.Invade2:
                    _layerState.PushLayer(@"map_invasion_wyrd");
                    break;
                case SectorStatus.Invade3:
                    _layerState.PushLayer(@"map_invasion_heteroclite");
                    break;
            }
        }

        /// <summary>
        /// For each of the eight neighbours that exists, pushes the lit "_on" line when this sector
        /// is on the course and that neighbour is on the course or is where the player stands;
        /// otherwise it pushes the plain line. Example: the player is in A with a course to B, and
        /// B is being drawn. Neighbour A equals the player's location, so the line toward A is lit,
        /// while lines to neighbours off the course stay plain.
        /// </summary>
        private void UpdateConnectorLayers(bool isSectorInCourse)
        {
            if (_sector.Visibility == SectorVisibility.Unknown)
            {
                return;
            }

            // North connector.
            if (_sector.N != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.N) || _myLoc.Equals(_sector.N))))
            {
                _layerState.PushLayer(@"map_line_n_on");
            }
            else if (_sector.N != null)
            {
                _layerState.PushLayer(@"map_line_n");
            }

            // North-East connector.
            if (_sector.NE != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.NE) || _myLoc.Equals(_sector.NE))))
            {
                _layerState.PushLayer(@"map_line_ne_on");
            }
            else if (_sector.NE != null)
            {
                _layerState.PushLayer(@"map_line_ne");
            }

            // East connector.
            if (_sector.E != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.E) || _myLoc.Equals(_sector.E))))
            {
                _layerState.PushLayer(@"map_line_e_on");
            }
            else if (_sector.E != null)
            {
                _layerState.PushLayer(@"map_line_e");
            }

            // South-East connector.
            if (_sector.SE != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.SE) || _myLoc.Equals(_sector.SE))))
            {
                _layerState.PushLayer(@"map_line_se_on");
            }
            else if (_sector.SE != null)
            {
                _layerState.PushLayer(@"map_line_se");
            }

            // South connector.
            if (_sector.S != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.S) || _myLoc.Equals(_sector.S))))
            {
                _layerState.PushLayer(@"map_line_s_on");
            }
            else if (_sector.S != null)
            {
                _layerState.PushLayer(@"map_line_s");
            }

            // South-West connector.
            if (_sector.SW != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.SW) || _myLoc.Equals(_sector.SW))))
            {
                _layerState.PushLayer(@"map_line_sw_on");
            }
            else if (_sector.SW != null)
            {
                _layerState.PushLayer(@"map_line_sw");
            }

            // West connector.
            if (_sector.W != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.W) || _myLoc.Equals(_sector.W))))
            {
                _layerState.PushLayer(@"map_line_w_on");
            }
            else if (_sector.W != null)
            {
                _layerState.PushLayer(@"map_line_w");
            }

            // North-West connector.
            if (_sector.NW != null
                && (isSectorInCourse && (_course.IsInCourse(_sector.NW) || _myLoc.Equals(_sector.NW))))
            {
                _layerState.PushLayer(@"map_line_nw_on");
            }
            else if (_sector.NW != null)
            {
                _layerState.PushLayer(@"map_line_nw");
            }
        }

        private void UpdateAsteroidLayer()
        {
            // Is there no asteroid present?
            if (_sector.Asteroid == AsteroidClass.None)
            {
                return;
            }

            switch (_sector.Asteroid)
            {
                case AsteroidClass.DarkMatter_I:
                case AsteroidClass.DarkMatter_II:
                case AsteroidClass.DarkMatter_III:
                case AsteroidClass.DarkMatter_IV:
                    _layerState.PushLayer(@"map_asteroid_darkmatter");
                    break;
                case AsteroidClass.Ice_I:
                case AsteroidClass.Ice_II:
                case AsteroidClass.Ice_III:
                case AsteroidClass.Ice_IV:
                    _layerState.PushLayer(@"map_asteroid_ice");
                    break;
                case AsteroidClass.Metal_I:
                case AsteroidClass.Metal_II:
                case AsteroidClass.Metal_III:
                case AsteroidClass.Metal_IV:
                    _layerState.PushLayer(@"map_asteroid_metal");
                    break;
                case AsteroidClass.Radioactive_I:
                case AsteroidClass.Radioactive_II:
                case AsteroidClass.Radioactive_III:
                case AsteroidClass.Radioactive_IV:
                    _layerState.PushLayer(@"map_asteroid_radioactive");
                    break;
                case AsteroidClass.Rock_I:
                case AsteroidClass.Rock_II:
                case AsteroidClass.Rock_III:
                case AsteroidClass.Rock_IV:
                    _layerState.PushLayer(@"map_asteroid_rock");
                    break;
            }
        }

        /// <summary>
        /// Engagement and Faction statuses share one layer.
        /// </summary>
        private void UpdateEngagementLayer()
        {
            // Is there an engagement present?
            if (_sector.Status == SectorStatus.Engagement || _sector.Status == SectorStatus.Faction)
            {
                _layerState.PushLayer(@"map_engagement");
            }
        }

        /// <summary>
        /// Enemy presence pushes the red border, as hostile sectors are red elsewhere, and any other
        /// occupied sector pushes blue.
        /// </summary>
        private void UpdateBorderLayer(bool hasPlayers)
        {
            if (hasPlayers)
            {
                // Is there an enemy player here?
                if (_sector.Players.Any(p => p.Relation == RelationType.Enemy))
                {
                    _layerState.PushLayer(@"map_border_red");
                }
                else
                {
                    _layerState.PushLayer(@"map_border_blue");
                }
            }
            else
            {
                // With no players present: ScanSeen adds a grey border, ManualSeen adds red only
                // during an invasion status, and any other visibility adds no border.
                switch (_sector.Visibility)
                {
                    case SectorVisibility.ScanSeen:
                        _layerState.PushLayer(@"map_border_grey");
                        break;
                    case SectorVisibility.ManualSeen:
                        switch (_sector.Status)
                        {
                            case SectorStatus.Invade:
                            case SectorStatus.Invade2:
                            case SectorStatus.Invade3:
                                _layerState.PushLayer(@"map_border_red");
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Alliance control is checked before corporation control, so a sector with both shows the
        /// alliance result. Orange means the sector is the player's own; red means anyone else's,
        /// including when the player belongs to none. Unclaimed sectors are coloured by class, and
        /// any other class adds no tile.
        /// </summary>
        private void UpdateTileLayer()
        {
            // These tiles are only present on sectors we have manually seen.
            if (_sector.Visibility != SectorVisibility.ManualSeen)
            {
                return;
            }

            // Is this sector alliance controlled?
            if (_sector.Alliance != null)
            {
                // If I'm not in the alliance, display red, otherwise, display orange.
                if (_myAlliance == null || !_myAlliance.Equals(_sector.Alliance))
                {
                    _layerState.PushLayer(@"map_sector_red");
                }
                else
                {
                    _layerState.PushLayer(@"map_sector_orange");
                }
            }
            // Is this sector corp controlled?
            else if (_sector.Corporation != null)
            {
                // If I'm not in the corporation, display red, otherwise, display orange.
                if (_myCorp == null || !_myCorp.Equals(_sector.Corporation))
                {
                    _layerState.PushLayer(@"map_sector_red");
                }
                else
                {
                    _layerState.PushLayer(@"map_sector_orange");
                }
            }
            else
            {
                switch (_sector.Class)
                {
                    case SectorClass.Normal:
                        _layerState.PushLayer(@"map_sector_blue");
                        break;
                    case SectorClass.Unfriendly:
                        _layerState.PushLayer(@"map_sector_grey");
                        break;
                    case SectorClass.Hostile:
                        _layerState.PushLayer(@"map_sector_black");
                        break;
                }
            }
        }

        /// <summary>
        /// The player list and countdown timer are updated before the visibility check, so they
        /// appear even on unknown sectors.
        /// </summary>
        private void UpdateLayerState()
        {
            // State that defines this function.
            bool isPlayerHere = _myLoc.Equals(_sector);
            bool haveCourse = _gameState.Course.Count > 0;
            // isSectorInCourse needs a non-empty course, and the player's own sector counts as on
            // it. Example: with an empty course every sector is off-course, so no connector is lit
            // and no in-course outline is drawn.
            bool isSectorInCourse = haveCourse && (isPlayerHere || _course.IsInCourse(_sector));
            bool shipsPresent = _sector.PlayerCount > 0;

            UpdatePlayerList(shipsPresent);

            UpdateCountdownTimer();

            // Unknown is 100% black.
            if (_sector.Visibility == SectorVisibility.Unknown)
            {
                // An unknown sector still shows an alliance planet located there, its border and
                // any garrison. It does not show Sol, connectors, tiles or the remaining layers.
                if (_sector.Alliance != null && _sector.Alliance.Location == _sector)
                {
                    _layerState.PushLayer(@"map_planet");
                }

                UpdateBorderLayer(shipsPresent);

                if (_sector.Corporation != null)
                {
                    _layerState.PushLayer(@"map_garrison");
                }

                // Cannot have other elements for the unknown sectors.  Also, thats our lot.
                _layerState.CommitState();
                return;
            }

            // Is there a planet? (Always visible.)
            if ((_sector.Alliance != null && _sector.Alliance.Location == _sector) || _sector.IsSol)
            {
                _layerState.PushLayer(@"map_planet");
            }

            UpdateConnectorLayers(isSectorInCourse);

            UpdateTileLayer();

            UpdateBorderLayer(shipsPresent);

            // Overall sector lines.
            if (isPlayerHere)
            {
                // The player's own sector gets this outline even when it is also on the course.
                // Only other sectors on the course get the in-course outline.
                _layerState.PushLayer(@"map_my_sector_a");
            }
            else if (isSectorInCourse)
            {
                _layerState.PushLayer(@"map_in_course_a");
            }

            // Is there a corporation garrison? (Will overlay the sector tile pattern.)
            if (_sector.Corporation != null)
            {
                _layerState.PushLayer(@"map_garrison");
            }

            // Is this a starport?
            if (_sector.StarPort)
            {
                _layerState.PushLayer(@"map_starport");
            }

            // Is this sector at war?
            UpdateInvasionLayer();

            // Are there asteroids?
            UpdateAsteroidLayer();

            // Is there an engagement?
            UpdateEngagementLayer();

            // Set this sector's full state.
            _layerState.CommitState();
        }

        /// <summary>
        /// This property and the next two only forward to the layer state object; they compute
        /// nothing here.
        /// </summary>
        public int layerCount
        {
            get
            {
                return _layerState.layerCount;
            }
        }

        public int lastLayerStateChangeId
        {
            get
            {
                return _layerState.lastChangedId;
            }
        }

        public string[] visibleLayers
        {
            get
            {
                return _layerState.GetLayerStack();
            }
        }

        /// <summary>
        /// riftSpace chooses which grid supplies the Sector at x, y. The sector is looked up again
        /// on every call rather than kept from the previous one.
        /// </summary>
        public void OnUpdate(bool riftSpace)
        {
            // Build some cache state if its stale.
            SetGlobalState();

            if (!_globalStateValid)
            {
                return;
            }

            // Calculate sector data.
            _sector = riftSpace ? _gameState.Map.RiftSpace[x, y] : _gameState.Map.NormalSpace[x, y];

            UpdateLayerState();
        }

        /// <summary>
        /// This method and the next only toggle the held list's enabled flag. Neither creates a
        /// list.
        /// </summary>
        public void OnBecameVisible()
        {
            if (_playerList)
            {
                _playerList.enabled = true;
            }
        }

        public void OnBecameInvisible()
        {
            if (_playerList)
            {
                _playerList.enabled = false;
            }
        }

        /// <summary>
        /// Returns the player list straight to the pool. A sector without a list does nothing.
        /// </summary>
        public void OnDisable()
        {
            if (!_playerList)
            {
                return;
            }

            SectorMap.Instance.playerListPool.Despawn(_playerList.transform);
            _playerList = null;
        }
    }
}
