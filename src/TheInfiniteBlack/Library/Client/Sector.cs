using System;
using System.Collections.Generic;
using System.Diagnostics;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// One sector of the map, with zero-based coordinates (the UI shows X+1, Y+1), its neighbours
    /// and the players known to be in it.
    /// </summary>
    public class Sector {
        public const int SolX = 39;
        public const int SolY = 39;

        private readonly List<ClientPlayer> _players = new List<ClientPlayer>();
        private SectorStatus _status;
        private SectorClass _class;
        private readonly Stopwatch _statusClock = new Stopwatch();
        private int _statusSeconds;

        public Sector(int x, int y) {
            X = x;
            Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }

        public virtual bool Rift {
            get { return false; }
        }

        /// <summary>
        /// Earth: sector 39,39 (zero-based) of normal space.
        /// </summary>
        public bool IsSol {
            get { return !Rift && X == SolX && Y == SolY; }
        }

        public Sector N { get; internal set; }

        public Sector NE { get; internal set; }

        public Sector E { get; internal set; }

        public Sector SE { get; internal set; }

        public Sector S { get; internal set; }

        public Sector SW { get; internal set; }

        public Sector W { get; internal set; }

        public Sector NW { get; internal set; }

        public SectorStatus Status {
            get { return _status; }
        }

        public SectorClass Class {
            get { return _class; }
        }

        /// <summary>
        /// Seconds left until the status ends, counted down from the server's last word; 0 when
        /// there is no timer.
        /// </summary>
        public int StatusTimeSeconds {
            get { return Math.Max(0, _statusSeconds - (int)(_statusClock.ElapsedMilliseconds / 1000)); }
        }

        public SectorVisibility Visibility { get; internal set; }

        public ClientAlliance Alliance { get; internal set; }

        public ClientCorporation Corporation { get; internal set; }

        public AsteroidClass Asteroid { get; internal set; }

        /// <summary>
        /// True when the sector has a starport.
        /// </summary>
        public bool StarPort { get; internal set; }

        public IEnumerable<ClientPlayer> Players {
            get { return _players; }
        }

        public int PlayerCount {
            get { return _players.Count; }
        }

        /// <summary>
        /// The neighbours that exist (none past the map edge).
        /// </summary>
        internal IEnumerable<Sector> Neighbours {
            get {
                var all = new[] { N, NE, E, SE, S, SW, W, NW };
                foreach (var sector in all) {
                    if (sector != null) {
                        yield return sector;
                    }
                }
            }
        }

        /// <summary>
        /// Applies what the server says of the sector.
        /// </summary>
        internal void Set(SectorClass sectorClass, SectorStatus status, int statusSeconds, AsteroidClass asteroid, bool starPort) {
            _class = sectorClass;
            _status = status;
            _statusSeconds = statusSeconds;
            _statusClock.Restart();
            Asteroid = asteroid;
            StarPort = starPort;
        }

        protected internal void Add(ClientPlayer player) {
            if (!_players.Contains(player)) {
                _players.Add(player);
            }
        }

        protected internal void Remove(ClientPlayer player) {
            _players.Remove(player);
        }

        public override string ToString() {
            return string.Format("{0} {1},{2}", Rift ? "Rift" : "Sector", X + 1, Y + 1);
        }
    }
}
