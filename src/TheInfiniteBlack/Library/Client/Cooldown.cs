using System;
using System.Globalization;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// A wait that ends at a moment of the client's clock: set from the remaining milliseconds the
    /// server sends.
    /// </summary>
    public class Cooldown {
        private DateTime _end = DateTime.MinValue;

        public bool IsFinished {
            get { return RemainingMS <= 0; }
        }

        public long RemainingMS {
            get { return Math.Max(0L, (long)(_end - DateTime.UtcNow).TotalMilliseconds); }
        }

        public float RemainingSeconds {
            get { return RemainingMS / 1000f; }
        }

        /// <summary>
        /// Seconds with one decimal, e.g. "3.2".
        /// </summary>
        public string RemainingSecondsString {
            get { return RemainingSeconds.ToString("0.0", CultureInfo.InvariantCulture); }
        }

        public void Set(long remainingMS) {
            _end = DateTime.UtcNow.AddMilliseconds(remainingMS);
        }

        public override string ToString() {
            return RemainingSecondsString;
        }
    }
}
