using System.Collections.Generic;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// A game account known on this device: name, the password when remembered, its settings and
    /// its character on each server.
    /// </summary>
    public class Account {
        public Account() {
            Name = string.Empty;
            Password = string.Empty;
            Settings = new AccountSettings();
            Characters = new List<CharacterInfo>();
        }

        public string Name { get; set; }

        /// <summary>
        /// The saved password; empty unless RememberPassword.
        /// </summary>
        public string Password { get; set; }

        public bool RememberPassword { get; set; }

        public bool Hardcore { get; set; }

        public AccountSettings Settings { get; set; }

        public List<CharacterInfo> Characters { get; set; }

        /// <summary>
        /// The character on a server, added when there is none yet.
        /// </summary>
        public CharacterInfo GetCharacter(sbyte serverId) {
            foreach (var character in Characters) {
                if (character.ServerID == serverId) {
                    return character;
                }
            }
            var added = new CharacterInfo { ServerID = serverId };
            Characters.Add(added);
            return added;
        }
    }
}
