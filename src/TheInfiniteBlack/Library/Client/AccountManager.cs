using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The device's settings and the accounts known on it, saved as XML files in a data folder:
    /// SystemSettings.xml and Accounts.xml. A missing or unreadable file gives the defaults.
    /// </summary>
    public class AccountManager {
        public const string SystemSettingsFileName = "SystemSettings.xml";
        public const string AccountsFileName = "Accounts.xml";

        private List<Account> _accounts = new List<Account>();

        /// <summary>
        /// Loads the system settings and the accounts from the folder.
        /// </summary>
        public AccountManager(string dataFolder) {
            DataFolder = dataFolder;
            systemSettings = Load<SystemSettings>(SystemSettingsFileName) ?? new SystemSettings();
            LoadAccounts();
        }

        public string DataFolder { get; private set; }

        public SystemSettings systemSettings { get; private set; }

        /// <summary>
        /// The accounts that have a character on the server, most recently active first.
        /// </summary>
        public IEnumerable<AccountCharacterTuple> GetCharacters(sbyte serverId) {
            return _accounts
                .SelectMany(a => a.Characters.Where(c => c.ServerID == serverId).Select(c => new AccountCharacterTuple(a, c)))
                .OrderByDescending(t => t.character.LastActivity)
                .ToList();
        }

        /// <summary>
        /// The account with this name (ignoring case), added when unknown.
        /// </summary>
        public Account GetAccount(string name) {
            var account = _accounts.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
            if (account == null) {
                account = new Account { Name = name };
                _accounts.Add(account);
            }
            return account;
        }

        /// <summary>
        /// Saves the system settings and the accounts.
        /// </summary>
        public virtual void SaveAll() {
            Save(SystemSettingsFileName, systemSettings);
            SaveAccounts();
        }

        public virtual void LoadAccounts() {
            _accounts = Load<List<Account>>(AccountsFileName) ?? new List<Account>();
        }

        public virtual void SaveAccounts() {
            Save(AccountsFileName, _accounts);
        }

        private T Load<T>(string fileName) where T : class {
            var path = Path.Combine(DataFolder, fileName);
            if (!File.Exists(path)) {
                return null;
            }
            try {
                using (var stream = File.OpenRead(path)) {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is UnauthorizedAccessException) {
                Log.W(this, "Load", path + ": " + ex.Message);
                return null;
            }
        }

        private void Save<T>(string fileName, T value) {
            var path = Path.Combine(DataFolder, fileName);
            try {
                Directory.CreateDirectory(DataFolder);
                using (var stream = File.Create(path)) {
                    new XmlSerializer(typeof(T)).Serialize(stream, value);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) {
                Log.W(this, "Save", path + ": " + ex.Message);
            }
        }
    }
}
