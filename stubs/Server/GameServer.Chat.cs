// Stand-in for the game's server (a host we do not rebuild), listening on loopback only: its chat side. Routes
// chat lines by type, tells players who is online, answers ":who" from its world and names its moderators.
using System;
using System.Collections.Generic;

namespace Server {
    public partial class GameServer {
        /// <summary>The moderators' names, announced to every player at login.</summary>
        public readonly List<string> Moderators = new List<string> { "Moderator" };

        /// <summary>
        /// A chat line goes to every online player it concerns, the sender included; ":who name" is answered to
        /// the sender alone, on the same channel.
        /// </summary>
        private void Chat(ServerSession session, string chatType, string text) {
            if (CorpCommand(session, text)) {
                return;
            }
            ServerAccount sender = session.Account;
            if (text.StartsWith(":who ", StringComparison.OrdinalIgnoreCase)) {
                session.Send("CHAT", chatType, "", "", Who(text.Substring(5).Trim()));
                return;
            }
            foreach (ServerSession other in _online.Values) {
                if (Concerns(chatType, sender, other.Account)) {
                    other.Send("CHAT", chatType, sender.Name, "", text);
                }
            }
        }

        /// <summary>
        /// To the receiver and back to the sender; a "-NAME-" receiver is a channel of the sender's corporation.
        /// </summary>
        private void PrivateChat(ServerSession session, string receiver, string text) {
            ServerAccount sender = session.Account;
            List<ServerSession> to = new List<ServerSession>();
            if (receiver.StartsWith("-")) {
                foreach (ServerSession other in _online.Values) {
                    if (SameGroup(sender.Corp, other.Account.Corp)) {
                        to.Add(other);
                    }
                }
                if (to.Count == 0) {
                    session.Send("POPUP", true, "You are not in a corporation.");
                    return;
                }
            } else {
                ServerSession other = FindOnline(receiver);
                if (other == null) {
                    session.Send("POPUP", true, receiver + " is not online.");
                    return;
                }
                receiver = other.Account.Name;
                to.Add(other);
                to.Add(session);
            }
            foreach (ServerSession s in to) {
                s.Send("CHAT", "Private", sender.Name, receiver, text);
            }
        }

        private static bool Concerns(string chatType, ServerAccount sender, ServerAccount other) {
            switch (chatType) {
                case "Universe":
                case "Server":
                case "Market":
                case "Global":
                    return true;
                case "Sector":
                    return SameSector(sender, other);
                case "Corp":
                    return SameGroup(sender.Corp, other.Corp);
                case "Alliance":
                    return SameGroup(sender.Alliance, other.Alliance);
                default:
                    // Private lines come as PCHAT; events and notices are the server's own.
                    return false;
            }
        }

        private static bool SameGroup(string a, string b) {
            return !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private string Who(string name) {
            ServerAccount account = _accounts.Find(name);
            if (account == null) {
                return "No player named " + name + ".";
            }
            if (!IsOnline(account.Name)) {
                return account.Name + " is offline.";
            }
            string corp = string.IsNullOrEmpty(account.Corp) ? "" : ", corporation " + account.Corp;
            return account.Name + " is online in sector " + (account.X + 1) + "," + (account.Y + 1)
                + (account.Rift ? " (rift)" : "") + ", " + account.ShipClass + " level " + account.Level + corp + ".";
        }

        /// <summary>The online players the sector loop did not send, and the moderators.</summary>
        private void SendChatWorld(ServerSession session) {
            foreach (ServerSession other in _online.Values) {
                if (other != session && !SameSector(other.Account, session.Account)) {
                    SendPlayer(session, other.Account);
                }
            }
            session.Send("MODS", new List<object>(Moderators).ToArray());
        }

        /// <summary>Tells every other online player that this one came online or went offline.</summary>
        private void AnnounceOnline(ServerSession session, bool online) {
            foreach (ServerSession other in _online.Values) {
                if (other != session) {
                    SendPlayer(other, session.Account, online);
                }
            }
        }
    }
}
