namespace TheInfiniteBlack.Library {
    /// <summary>
    /// The library's log: debug, info, warning and error lines go to <see cref="Logger"/>; with no
    /// logger set (the default) they are dropped.
    /// </summary>
    public static class Log {
        public static ILogger Logger { get; set; }

        public static void D(object sender, string method, string message) {
            var logger = Logger;
            if (logger != null) {
                logger.D(sender, method, message);
            }
        }

        public static void D(object sender, string message) {
            D(sender, string.Empty, message);
        }

        public static void I(object sender, string method, string message) {
            var logger = Logger;
            if (logger != null) {
                logger.I(sender, method, message);
            }
        }

        public static void W(object sender, string method, string message) {
            var logger = Logger;
            if (logger != null) {
                logger.W(sender, method, message);
            }
        }

        public static void E(object sender, string method, string message) {
            var logger = Logger;
            if (logger != null) {
                logger.E(sender, method, message);
            }
        }
    }
}
