using System;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Raised by the account manager after its settings were saved, so views re-read them.
    /// </summary>
    public class SettingsUpdatedEventEventArgs : EventArgs {
    }
}
