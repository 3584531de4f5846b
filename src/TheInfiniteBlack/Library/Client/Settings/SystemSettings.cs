namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Settings of this device, shared by all accounts.
    /// </summary>
    public class SystemSettings {
        public SystemSettings() {
            ShowPortraits = true;
            Background = true;
            CombatFlash = true;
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
        /// Flash the screen when the own ship is hit.
        /// </summary>
        public bool CombatFlash { get; set; }
    }
}
