using System;
using System.Diagnostics;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// A wait the server started (a move, a jump): how long is left, on the library's own clock.
    /// </summary>
    public class Cooldown {
        private readonly Stopwatch _clock = new Stopwatch();
        private long _durationMS;

        public bool IsFinished {
            get { return RemainingMS <= 0; }
        }

        public long RemainingMS {
            get { return Math.Max(0, _durationMS - _clock.ElapsedMilliseconds); }
        }

        public float RemainingSeconds {
            get { return RemainingMS / 1000f; }
        }

        /// <summary>
        /// Starts the wait over with this many milliseconds left.
        /// </summary>
        internal void Set(long ms) {
            _durationMS = ms;
            _clock.Restart();
        }

        /// <summary>
        /// The seconds left with a tenth, e.g. "2.4s"; "Ready" when finished.
        /// </summary>
        public override string ToString() {
            return IsFinished ? "Ready" : RemainingSeconds.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "s";
        }
    }
}
