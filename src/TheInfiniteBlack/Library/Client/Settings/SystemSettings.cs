namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Settings of this device, shared by all accounts.
    /// </summary>
    public class SystemSettings {
        public SystemSettings() {
            ShowPortraits = true;
            Background = true;
            CombatFlash = true;
            Visuals = true;
            Gridlines = true;
            UiSound = 1f;
            CombatSound = 1f;
            Music = 0.5f;
            UiScale = 1f;
        }

        /// <summary>
        /// The server chosen last on the login screen (0..4).
        /// </summary>
        public sbyte LastServerID { get; set; }

        /// <summary>
        /// Whether the password of the next login is saved with the account.
        /// </summary>
        public bool RememberPassword { get; set; }

        public bool ShowPortraits { get; set; }

        /// <summary>
        /// Skybox background (true) or a plain colour.
        /// </summary>
        public bool Background { get; set; }

        /// <summary>
        /// The screen flashes when the own ship is hit.
        /// </summary>
        public bool CombatFlash { get; set; }

        public bool Visuals { get; set; }

        /// <summary>
        /// Coordinate lines over the map.
        /// </summary>
        public bool Gridlines { get; set; }

        public bool AllowPortraitScreenMode { get; set; }

        /// <summary>
        /// Volumes, 0..1.
        /// </summary>
        public float UiSound { get; set; }

        public float CombatSound { get; set; }

        public float Music { get; set; }

        /// <summary>
        /// Scale of the user interface (1 = as built).
        /// </summary>
        public float UiScale { get; set; }
    }
}
