using System;
using System.Collections.Generic;
using TheInfiniteBlack.Library.Network;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The own ship's course: the sectors still to pass, from the next step to the destination.
    /// While not paused it asks the server to move one step at a time; each new location takes the
    /// steps up to it off the course.
    /// </summary>
    public class CourseController {
        private readonly IGameState _state;
        private readonly List<Sector> _path = new List<Sector>();
        private Sector _moveRequested;

        public CourseController(IGameState state) {
            _state = state;
        }

        /// <summary>
        /// Steps left on the course.
        /// </summary>
        public int Count {
            get { return _path.Count; }
        }

        public bool Paused { get; private set; }

        public void Pause() {
            Paused = true;
        }

        public void Resume() {
            Paused = false;
        }

        public bool IsInCourse(Sector sector) {
            return sector != null && _path.Contains(sector);
        }

        /// <summary>
        /// Sets a course to the sector at one-based x, y (1..80) in the current space.
        /// </summary>
        public void Set(int x, int y) {
            var here = _state.MyLoc;
            if (here == null) {
                return;
            }
            Set(_state.Map.Get(x - 1, y - 1, here.Rift));
        }

        /// <summary>
        /// Sets a course to a sector in the current space (a null sector, e.g. past the map edge,
        /// is ignored). The course is the shortest path, moving diagonally first.
        /// </summary>
        public void Set(Sector target) {
            var here = _state.MyLoc;
            if (target == null || here == null || target.Rift != here.Rift) {
                return;
            }
            _path.Clear();
            _moveRequested = null;
            var x = here.X;
            var y = here.Y;
            while (x != target.X || y != target.Y) {
                x += Math.Sign(target.X - x);
                y += Math.Sign(target.Y - y);
                _path.Add(_state.Map.Get(x, y, here.Rift));
            }
        }

        /// <summary>
        /// The last sector of the course, or null.
        /// </summary>
        internal Sector Destination {
            get { return _path.Count == 0 ? null : _path[_path.Count - 1]; }
        }

        /// <summary>
        /// Called each frame while logged in: requests the next step when none is pending and the
        /// move cooldown is over.
        /// </summary>
        internal void Update() {
            if (Paused || _path.Count == 0 || _moveRequested == _path[0] || !_state.MoveCooldown.IsFinished) {
                return;
            }
            _moveRequested = _path[0];
            _state.Net.Send(new Request(Protocol.Move, _moveRequested.X, _moveRequested.Y, _moveRequested.Rift));
        }

        /// <summary>
        /// The server answered the pending move with a cooldown (before the new location, or alone
        /// when it refused): the step is asked again once the cooldown ends, unless the location
        /// takes it off the course.
        /// </summary>
        internal void OnMoveAnswered() {
            _moveRequested = null;
        }

        /// <summary>
        /// The own ship arrived somewhere: steps up to it are done; off the course, the course ends.
        /// </summary>
        internal void OnLocationChanged(Sector location) {
            _moveRequested = null;
            var index = _path.IndexOf(location);
            if (index < 0) {
                _path.Clear();
            }
            else {
                _path.RemoveRange(0, index + 1);
            }
        }
    }
}
