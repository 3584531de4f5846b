using System;
using System.Globalization;
using System.Text;

namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// The wire protocol between the client and the game server, and its field encoding.
    /// <para>
    /// Transport: TCP. Each message is one UTF-8 line ending in '\n'. Fields are separated by '\t'.
    /// The first field is the message name. A field never contains '\t', '\r' or '\n' (the encoder
    /// replaces them with a space). Numbers are invariant-culture. Booleans are "1"/"0". Sector
    /// coordinates are zero-based (0..79); rift is 1/0.
    /// </para>
    /// <code>
    /// Client -> server
    ///   LOGIN    serverId name password clientVersion          log in to an existing account
    ///   CREATE   serverId name password hardcore clientVersion create an account and log in
    ///   ALIVE                                                  keep-alive; server answers ALIVE at once (ping = round trip)
    ///   ANSWER   questionId accept                             answer to a QUESTION
    ///   CHAT     chatType text                                 chatType = ChatType enum name
    ///   PCHAT    receiver text                                 private chat
    ///   LOGOUT                                                 server forgets the session and closes the socket
    ///
    /// Server -> client
    ///   REFUSED  message                                       login/create refused (wrong password, unknown account,
    ///                                                          name taken, empty name/password); server closes the socket after it
    ///   ACCOUNT  name hardcore                                 the account that is logged in
    ///   PLAYER   playerId name online x y rift corpName rank   a player the client should know (own player first,
    ///                                                          then the others in the same sector); corpName may be "";
    ///                                                          rank = CorpRankType enum name
    ///   SHIP     entityId playerId shipClass level hull maxHull   the own ship (shipClass = ShipClass enum name)
    ///   WELCOME  playerId shipEntityId                         login complete: client sets IsLoggedIn, OnLogin(player, ship),
    ///                                                          raises LoginSuccess
    ///   LOCATION x y rift                                      the own player's sector; client sets MyLoc (+ player Location),
    ///                                                          raises LocationChanged
    ///   POPUP    canClose text                                 show a popup window
    ///   QUESTION questionId text                               show an accept/decline window; answer with ANSWER
    ///   CHAT     chatType sender receiver text                 a chat line (receiver "" unless private)
    ///   ALIVE                                                  answer to ALIVE
    ///   DISCONNECT reason                                      server drops the client (then closes the socket)
    /// </code>
    /// Purchases, repairs and course moves (PURCHASE, REPAIR, REPAIRWITH, MOVE) are with the store,
    /// entity and map messages.
    /// </summary>
    public static partial class Protocol {
        public const string Login = "LOGIN";
        public const string Create = "CREATE";
        public const string Alive = "ALIVE";
        public const string Answer = "ANSWER";
        public const string Chat = "CHAT";
        public const string PrivateChat = "PCHAT";
        public const string Logout = "LOGOUT";
        public const string Purchase = "PURCHASE";
        public const string Repair = "REPAIR";
        public const string RepairWith = "REPAIRWITH";
        public const string Move = "MOVE";

        public const string Refused = "REFUSED";
        public const string Account = "ACCOUNT";
        public const string Player = "PLAYER";
        public const string Ship = "SHIP";
        public const string Welcome = "WELCOME";
        public const string Location = "LOCATION";
        public const string Popup = "POPUP";
        public const string Question = "QUESTION";
        public const string Disconnect = "DISCONNECT";

        public const char Separator = '\t';

        /// <summary>
        /// One field as sent: booleans 1/0, numbers invariant, enums by name, separators replaced.
        /// </summary>
        public static string EncodeField(object value) {
            if (value == null) {
                return string.Empty;
            }
            if (value is bool) {
                return (bool)value ? "1" : "0";
            }
            var formattable = value as IFormattable;
            var text = formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            return text.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        /// <summary>
        /// A message line (without the line end) from its name and fields.
        /// </summary>
        public static string EncodeLine(string name, object[] fields) {
            var sb = new StringBuilder(name);
            foreach (var field in fields) {
                sb.Append(Separator).Append(EncodeField(field));
            }
            return sb.ToString();
        }

        public static int ParseInt(string field) {
            return int.Parse(field, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static float ParseFloat(string field) {
            return float.Parse(field, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static bool ParseBool(string field) {
            if (field == "1") {
                return true;
            }
            if (field == "0") {
                return false;
            }
            throw new FormatException("Not a protocol boolean: " + field);
        }
    }
}
