// Stand-in for the game's server: questions of a kind (a trade offer or an invitation), which the client may decline
// at once by its own settings.
namespace Server {
    public partial class GameServer {
        /// <summary>Sends a QUESTION of a kind (TRADE, INVITE) to the player; the answer is only logged. -1 if offline.</summary>
        public int Ask(string name, string text, string kind) {
            lock (_lock) {
                ServerSession session = FindOnline(name);
                if (session == null) {
                    return -1;
                }
                int id = _nextQuestionId++;
                _questions[id] = new Question { AccountName = session.Account.Name, Action = (s, accept) => Log(s.Account.Name + " answered " + kind + " " + (accept ? "yes" : "no")) };
                session.Send("QUESTION", id, text, kind);
                return id;
            }
        }
    }
}
