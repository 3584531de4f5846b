// Stand-in for the game's server (a host we do not rebuild): the accounts of the server stand-in, which
// listens on loopback only. They are kept in a JSON file in the server's data folder so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Server {
    /// <summary>
    /// One account of the server stand-in: login data, the player and the own ship's place in the world.
    /// </summary>
    public partial class ServerAccount {
        public string Name { get; set; }
        public string Password { get; set; }
        public bool Hardcore { get; set; }
        public int PlayerId { get; set; }
        public string ShipClass { get; set; }
        public int Level { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public bool Rift { get; set; }

        /// <summary>Entity id of the own ship (one ship per account).</summary>
        public int ShipEntityId {
            get { return 100000 + PlayerId; }
        }

        /// <summary>Hull points of the own ship at its level.</summary>
        public int MaxHull {
            get { return 100 + 20 * (Level - 1); }
        }
    }

    /// <summary>
    /// The accounts file (accounts.json) of the server stand-in; names are case-insensitive. Not thread-safe:
    /// the server calls it under its world lock.
    /// </summary>
    public class ServerAccountStore {
        private readonly string _path;
        private readonly Dictionary<string, ServerAccount> _accounts =
            new Dictionary<string, ServerAccount>(StringComparer.OrdinalIgnoreCase);

        public ServerAccountStore(string dataFolder) {
            Directory.CreateDirectory(dataFolder);
            _path = Path.Combine(dataFolder, "accounts.json");
            if (File.Exists(_path)) {
                List<ServerAccount> list = JsonSerializer.Deserialize<List<ServerAccount>>(File.ReadAllText(_path));
                if (list != null) {
                    foreach (ServerAccount account in list) {
                        _accounts[account.Name] = account;
                    }
                }
            } else {
                Save();
            }
        }

        /// <summary>Every account that matches.</summary>
        public List<ServerAccount> FindAll(Predicate<ServerAccount> match) {
            return new List<ServerAccount>(_accounts.Values).FindAll(match);
        }

        /// <summary>The first account that matches, null for none.</summary>
        public ServerAccount Find(Predicate<ServerAccount> match) {
            return new List<ServerAccount>(_accounts.Values).Find(match);
        }

        public ServerAccount Find(string name) {
            ServerAccount account;
            return name != null && _accounts.TryGetValue(name, out account) ? account : null;
        }

        /// <summary>Makes a new account with the next free player id; null when the name is taken.</summary>
        public ServerAccount Create(string name, string password, bool hardcore, string shipClass, int x, int y) {
            if (_accounts.ContainsKey(name)) {
                return null;
            }
            int playerId = 1;
            foreach (ServerAccount other in _accounts.Values) {
                playerId = Math.Max(playerId, other.PlayerId + 1);
            }
            ServerAccount account = new ServerAccount {
                Name = name, Password = password, Hardcore = hardcore, PlayerId = playerId,
                ShipClass = shipClass, Level = 1, X = x, Y = y, Rift = false
            };
            _accounts[name] = account;
            Save();
            return account;
        }

        /// <summary>Writes all accounts to the file (through a temporary file, so a crash leaves the old one).</summary>
        public void Save() {
            string json = JsonSerializer.Serialize(new List<ServerAccount>(_accounts.Values),
                new JsonSerializerOptions { WriteIndented = true });
            string temp = _path + ".tmp";
            File.WriteAllText(temp, json);
            File.Move(temp, _path, true);
        }
    }
}
