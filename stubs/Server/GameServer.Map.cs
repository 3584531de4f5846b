// Stand-in for the game's server (a host we do not rebuild), listening on loopback only: the 80x80 normal
// and rift maps, moves with a cooldown, jumps bought with BlackDollars, and the players of each sector.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Server {
    /// <summary>
    /// The map's plain rules (a sector's class, starport and invasion follow from its place, its asteroid from its
    /// entities, its owner from its garrison, an engagement from a fight in it), MOVE and the jumps of PURCHASE.
    /// </summary>
    public partial class GameServer {
        /// <summary>An invasion ends and starts over every this many seconds.</summary>
        public const int InvasionSeconds = 600;

        /// <summary>Milliseconds between two moves of a ship.</summary>
        public int MoveCooldownMS = 2000;
        /// <summary>Milliseconds from buying a jump to arriving.</summary>
        public int JumpMS = 3000;

        private static readonly Dictionary<string, int> JumpCosts = new Dictionary<string, int> {
            { "EarthJump", 5 }, { "RiftJump", 10 }, { "CorpJump", 5 }
        };

        private readonly Dictionary<ServerSession, DateTime> _moveReady = new Dictionary<ServerSession, DateTime>();
        private readonly HashSet<ServerSession> _jumping = new HashSet<ServerSession>();
        /// <summary>The places where a ship has an attack target: their sectors are at Engagement.</summary>
        private HashSet<Tuple<int, int, bool>> _fights = new HashSet<Tuple<int, int, bool>>();

        /// <summary>One step to a neighbour in the same space once the move cooldown is over.</summary>
        private void Move(ServerSession session, int x, int y, bool rift) {
            ServerAccount account = session.Account;
            DateTime ready;
            long waitMS = _moveReady.TryGetValue(session, out ready) ? (long)Math.Ceiling((ready - DateTime.UtcNow).TotalMilliseconds) : 0;
            bool neighbour = rift == account.Rift && Math.Max(Math.Abs(x - account.X), Math.Abs(y - account.Y)) == 1
                && x >= 0 && y >= 0 && x < MapSize && y < MapSize;
            if (waitMS > 0 || !neighbour) {
                Log(account.Name + ": move to " + x + "," + y + " refused");
                session.Send("COOLDOWN", "Move", Math.Max(0, waitMS));
                return;
            }
            _moveReady[session] = DateTime.UtcNow.AddMilliseconds(MoveCooldownMS);
            session.Send("COOLDOWN", "Move", MoveCooldownMS);
            MoveTo(session, x, y, rift);
        }

        /// <summary>Buys a jump: charged at once, made when the jump time ends; refused without the funds.</summary>
        private void Jump(ServerSession session, string item) {
            int cost = JumpCosts[item];
            ServerAccount account = session.Account;
            if (item == "CorpJump" && account.Corp.Length == 0) {
                session.Send("POPUP", true, "You are not in a corporation.");
            } else if (_jumping.Contains(session)) {
                session.Send("POPUP", true, "A jump is already under way.");
            } else if (account.BlackDollars < cost) {
                session.Send("POPUP", true, "Not enough BlackDollars: the jump costs " + cost + ".");
            } else {
                // A corp jump goes to the corp's garrison, which stands beside Earth.
                int x = item == "EarthJump" ? EarthX : item == "CorpJump" ? EarthX + 1 : account.X;
                int y = item == "RiftJump" ? account.Y : EarthY;
                bool rift = item == "RiftJump" && !account.Rift;
                account.BlackDollars -= cost;
                _accounts.Save();
                Log(account.Name + " bought " + item + " for " + cost + " BlackDollars");
                SendStore(session);
                session.Send("COOLDOWN", "EarthJump", JumpMS);
                _jumping.Add(session);
                Task.Delay(JumpMS).ContinueWith(t => {
                    lock (_lock) {
                        _jumping.Remove(session);
                        if (session.Account != null && FindOnline(session.Account.Name) == session) {
                            MoveTo(session, x, y, rift);
                        }
                    }
                });
            }
        }

        /// <summary>Puts the ship in the sector and sends its location; the players of the old sector learn it left.</summary>
        private void MoveTo(ServerSession session, int x, int y, bool rift) {
            ServerAccount account = session.Account;
            ServerAccount old = new ServerAccount { X = account.X, Y = account.Y, Rift = account.Rift };
            account.X = x;
            account.Y = y;
            account.Rift = rift;
            _accounts.Save();
            Log(account.Name + " is in " + (x + 1) + "," + (y + 1) + (rift ? " (rift)" : ""));
            SendLocation(session);
            foreach (ServerSession other in _online.Values) {
                if (other != session && SameSector(other.Account, old)) {
                    SendPlayer(other, account);
                }
            }
        }

        /// <summary>SECTOR for the own sector and its neighbours (before each LOCATION).</summary>
        private void SendMap(ServerSession session) {
            ServerAccount a = session.Account;
            for (int x = Math.Max(0, a.X - 1); x <= Math.Min(MapSize - 1, a.X + 1); x++) {
                for (int y = Math.Max(0, a.Y - 1); y <= Math.Min(MapSize - 1, a.Y + 1); y++) {
                    SendMapSector(session, x, y, a.Rift);
                }
            }
        }

        /// <summary>
        /// Rift space is hostile; normal space is normal within 10 sectors of Earth, unfriendly within 25,
        /// hostile beyond. Starports every tenth sector (Earth has one), the asteroid among the sector's
        /// entities, a pirate invasion at x, y = 0 (mod 20), e.g. beside Earth, that ends and starts over every InvasionSeconds,
        /// else an engagement while a fight is on. A garrison's corporation (its subtitle) owns its sector; a planet
        /// beside the garrison makes the sector the home of the corporation's alliance.
        /// </summary>
        private void SendMapSector(ServerSession session, int x, int y, bool rift) {
            int fromEarth = Math.Max(Math.Abs(x - EarthX), Math.Abs(y - EarthY));
            string sectorClass = rift || fromEarth > 25 ? "Hostile" : fromEarth > 10 ? "Unfriendly" : "Normal";
            bool invaded = x % 20 == 0 && y % 20 == 0;
            long seconds = invaded ? InvasionSeconds - DateTimeOffset.UtcNow.ToUnixTimeSeconds() % InvasionSeconds : 0;
            WorldEntity entity = rift ? null : World().FirstOrDefault(w => w.Type == "Asteroid" && w.X == x && w.Y == y);
            string asteroid = entity == null ? "None" : entity.Kind;
            WorldEntity garrison = World().FirstOrDefault(w => w.Type == "Garrison" && w.X == x && w.Y == y && !rift);
            string corp = garrison == null ? "" : garrison.SubTitle;
            ServerAccount member = corp.Length == 0 ? null : _accounts.Find(a => a.Corp == corp);
            string alliance = member == null ? "" : member.Alliance;
            string status = invaded ? "Invade" : _fights.Contains(Tuple.Create(x, y, rift)) ? "Engagement" : "None";
            session.Send("SECTOR", x, y, rift, sectorClass, status, seconds, asteroid,
                !rift && x % 10 == 9 && y % 10 == 9, corp, alliance, alliance.Length > 0 && World().Any(w => w.Type == "Planet" && w.X == x && w.Y == y));
        }

        /// <summary>A fight started or ended in a place: SECTOR of it to the players in it and beside it.</summary>
        private void SendFights() {
            HashSet<Tuple<int, int, bool>> fights = new HashSet<Tuple<int, int, bool>>(
                _online.Values.Where(o => o.Account != null && Ship(o).AttackTarget >= 0).Select(o => Place(o.Account)));
            HashSet<Tuple<int, int, bool>> changed = new HashSet<Tuple<int, int, bool>>(fights);
            changed.SymmetricExceptWith(_fights);
            _fights = fights;
            foreach (Tuple<int, int, bool> place in changed) {
                foreach (ServerSession other in _online.Values.Where(o => o.Account.Rift == place.Item3
                    && Math.Max(Math.Abs(o.Account.X - place.Item1), Math.Abs(o.Account.Y - place.Item2)) <= 1)) {
                    SendMapSector(other, place.Item1, place.Item2, place.Item3);
                }
            }
        }
    }
}
