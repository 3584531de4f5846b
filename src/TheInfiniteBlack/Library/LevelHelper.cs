namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Experience needed for each ship level: LevelXP[n] is the total XP at which level n begins
    /// (100 XP per level squared).
    /// </summary>
    public static class LevelHelper {
        public const int MaxLevel = 401;

        public static readonly int[] LevelXP = Build();

        private static int[] Build() {
            var xp = new int[MaxLevel + 1];
            for (var n = 1; n <= MaxLevel; n++) {
                xp[n] = 100 * (n - 1) * (n - 1);
            }
            return xp;
        }
    }
}
