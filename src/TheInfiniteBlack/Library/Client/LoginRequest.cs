namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What the player asked for at the login screen: log in to an account, or create one.
    /// </summary>
    public class LoginRequest {
        public LoginRequest(sbyte serverId, string name, string password, bool newAccount, bool hardcore,
                            string clientVersion, DistributionType distribution) {
            ServerID = serverId;
            Name = name ?? string.Empty;
            Password = password ?? string.Empty;
            NewAccount = newAccount;
            Hardcore = hardcore;
            ClientVersion = clientVersion ?? string.Empty;
        }

        public sbyte ServerID { get; private set; }

        public string Name { get; private set; }

        public string Password { get; private set; }

        public bool NewAccount { get; private set; }

        public bool Hardcore { get; private set; }

        public string ClientVersion { get; private set; }
    }
}
