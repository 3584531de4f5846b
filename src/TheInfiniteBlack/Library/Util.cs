namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Small shared helpers.
    /// </summary>
    public static class Util {
        /// <summary>
        /// Roman numerals by number; index 0 is unused. The last index is the highest item rank.
        /// </summary>
        public static readonly string[] NUMERALS = {
            "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X",
            "XI", "XII", "XIII", "XIV", "XV", "XVI", "XVII", "XVIII", "XIX", "XX"
        };
    }
}
