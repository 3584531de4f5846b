using System;
using System.Runtime.CompilerServices;
using TheInfiniteBlack.Library;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Logging shorthands for scripts: this.LogD("...") goes to the library log with the caller as
    /// sender and the calling method's name filled in by the compiler.
    /// </summary>
    public static class Extensions {
        public static void LogD(this object sender, string message, [CallerMemberName] string method = "") {
            Log.D(sender, method, message);
        }

        public static void LogI(this object sender, string message, [CallerMemberName] string method = "") {
            Log.I(sender, method, message);
        }

        public static void LogW(this object sender, string message, [CallerMemberName] string method = "") {
            Log.W(sender, method, message);
        }

        /// <summary>
        /// Logs the whole exception, message and stack trace included.
        /// </summary>
        public static void LogE(this object sender, Exception exception, [CallerMemberName] string method = "") {
            Log.E(sender, method, exception.ToString());
        }
    }
}
