using System;
using System.Collections.Generic;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using UnityEngine;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// The account manager behind TibProxy.accountManager: keeps its files under the persistent
    /// data path and tells the views when the settings were saved.
    /// </summary>
    public class ConfigManager : AccountManager {
        public event EventHandler<SettingsUpdatedEventEventArgs> onSettingsUpdatedEvent;

        public ConfigManager() : base(Application.persistentDataPath) {
        }

        /// <summary>
        /// The saved characters of a server, most recently played first.
        /// </summary>
        public IEnumerable<AccountCharacterTuple> KnownServerCharacters(sbyte serverId) {
            return GetCharacters(serverId);
        }

        public override void SaveAll() {
            base.SaveAll();
            if (onSettingsUpdatedEvent != null) {
                onSettingsUpdatedEvent(this, new SettingsUpdatedEventEventArgs());
            }
        }
    }
}
