// Stand-in for the game's server (a host we do not rebuild): the BlackDollar store. Each purchase
// is charged to the player's BlackDollars and applied to the account (boost charges, caps, credits)
// or the sector (a unit enters it); it is refused without the funds. Boosts can be suspended and resumed. Corporations and
// alliances: the chat commands ":corp NAME" (join or found a corp) and ":alliance NAME" (a corp leader
// joins or founds an alliance with the corp) change them; their online members learn of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server {
    /// <summary>What an account bought with BlackDollars, and its money.</summary>
    public partial class ServerAccount {
        public int Credits { get; set; } = 1000;
        public int BlackDollars { get; set; } = 25;
        public int BankCap { get; set; } = 20;
        public int InventoryCap { get; set; } = 10;
        /// <summary>Boost charges by boost name (HyperDrive, SuperCharge, Tactics, MindSurge, Accelerate).</summary>
        public Dictionary<string, int> Boosts { get; set; } = new Dictionary<string, int>();
        /// <summary>Names of the suspended boosts.</summary>
        public List<string> Suspended { get; set; } = new List<string>();
        /// <summary>The corporation ("" none) and the rank in it (a CorpRankType name).</summary>
        public string Corp { get; set; } = "";
        public string Rank { get; set; } = "Member";
        /// <summary>The corporation's alliance ("" none), and whether the corporation leads it.</summary>
        public string Alliance { get; set; } = "";
        public bool AllianceLeader { get; set; }
    }

    public partial class GameServer {
        private delegate string StoreAction(ServerSession session);

        private class StoreItem {
            public int Cost;
            public bool ForAlliance;
            public StoreAction Apply;
        }

        private static readonly string[] Boosts = { "HyperDrive", "SuperCharge", "Tactics", "MindSurge", "Accelerate" };
        private static readonly string[] Toggleable = { "HyperDrive", "SuperCharge", "Tactics", "MindSurge" };

        private Dictionary<string, StoreItem> _store;

        /// <summary>The price list; each action applies the item and returns the player's message (null for none).</summary>
        private Dictionary<string, StoreItem> Store {
            get {
                if (_store != null) {
                    return _store;
                }
                _store = new Dictionary<string, StoreItem>();
                foreach (string boost in Boosts) {
                    string name = boost;
                    _store[name] = new StoreItem { Cost = 10, Apply = s => { AddBoost(s.Account, name, 1); return null; } };
                    _store["Alliance" + name] = new StoreItem { Cost = 50, ForAlliance = true, Apply = s => AllianceBoost(s, name) };
                }
                _store["CreditExchange"] = new StoreItem { Cost = 10, Apply = s => { s.Account.Credits += 100000; return null; } };
                _store["RaiseBankCap"] = new StoreItem { Cost = 20, Apply = s => { s.Account.BankCap += 10; return null; } };
                _store["RaiseInventoryCap"] = new StoreItem { Cost = 20, Apply = s => { s.Account.InventoryCap += 5; return null; } };
                AddUnit("Fighter", "A fighter", 5, "Fighter", "Fighter", 40);
                AddUnit("RepairDrone", "A repair drone", 5, "Repairdrone", "Repair Drone", 40);
                AddUnit("Mines", "Mines", 5, "Mine", "Mines", 20);
                AddUnit("WyrdInvader", "A Wyrd Invader", 20, "Npc", "Wyrd Invader", 100);
                AddUnit("WyrdAssassin", "A Wyrd Assassin", 40, "Npc", "Wyrd Assassin", 200);
                AddUnit("WyrdReaper", "A Wyrd Reaper", 80, "Npc", "Wyrd Reaper", 400);
                return _store;
            }
        }

        /// <summary>A unit that enters the buyer's sector (in the buyer's space) as an entity of its type (a Wyrd unit is an enemy NPC of its class), owned by the buyer.</summary>
        private void AddUnit(string name, string text, int cost, string type, string title, int hull) {
            _store[name] = new StoreItem {
                Cost = cost,
                Apply = s => {
                    ServerAccount a = s.Account;
                    WorldEntity unit = Entity(World().Max(w => w.Id) + 1, a.X, a.Y, type, type == "Npc" ? name : "", title, hull,
                        type == "Npc" ? "Enemy" : "Neutral");
                    unit.PlayerId = a.PlayerId;
                    unit.Rift = a.Rift;
                    World().Add(unit);
                    foreach (ServerSession other in SessionsAt(Place(a))) {
                        SendEntity(other, unit);
                    }
                    return text + " entered sector " + (a.X + 1) + "," + (a.Y + 1) + ".";
                }
            };
        }

        /// <summary>Charges the store item's cost and applies it; refused without the funds.</summary>
        private void Purchase(ServerSession session, string itemName) {
            ServerAccount account = session.Account;
            StoreItem item = Store[itemName];
            if (account.BlackDollars < item.Cost) {
                session.Send("POPUP", true, "You need " + item.Cost + " BlackDollars; you have " + account.BlackDollars + ".");
                return;
            }
            if (item.ForAlliance && account.Alliance.Length == 0) {
                session.Send("POPUP", true, "You are not in an alliance.");
                return;
            }
            account.BlackDollars -= item.Cost;
            string message = item.Apply(session);
            _accounts.Save();
            Log(account.Name + " bought " + itemName + " for " + item.Cost + " BlackDollars");
            SendStore(session);
            if (message != null) {
                session.Send("POPUP", true, message);
            }
        }

        /// <summary>Gives a charge of the boost to every online member of the buyer's alliance.</summary>
        private string AllianceBoost(ServerSession session, string boost) {
            foreach (ServerSession other in _online.Values) {
                if (other.Account.Alliance == session.Account.Alliance) {
                    AddBoost(other.Account, boost, 1);
                    if (other != session) {
                        SendStore(other);
                    }
                }
            }
            return null;
        }

        private static void AddBoost(ServerAccount account, string boost, int charges) {
            int count;
            account.Boosts.TryGetValue(boost, out count);
            account.Boosts[boost] = count + charges;
        }

        /// <summary>Suspends a running boost, or resumes a suspended one.</summary>
        private void Suspend(ServerSession session, string boost) {
            ServerAccount account = session.Account;
            if (Array.IndexOf(Toggleable, boost) < 0) {
                Log(account.Name + ": cannot suspend " + boost);
                return;
            }
            if (!account.Suspended.Remove(boost)) {
                account.Suspended.Add(boost);
            }
            _accounts.Save();
            SendStore(session);
        }

        /// <summary>BANK (with the banked items) and BUYABLES.</summary>
        private static void SendStore(ServerSession session) {
            ServerAccount a = session.Account;
            SendBank(session);
            List<object> fields = new List<object>();
            foreach (string boost in Boosts) {
                int count;
                a.Boosts.TryGetValue(boost, out count);
                fields.Add(count);
            }
            foreach (string boost in Toggleable) {
                fields.Add(a.Suspended.Contains(boost));
            }
            fields.Add(a.BankCap);
            fields.Add(a.InventoryCap);
            session.Send("BUYABLES", fields.ToArray());
        }
    
        /// <summary>Runs a ":corp NAME" or ":alliance NAME" chat line; false for other lines.</summary>
        private bool CorpCommand(ServerSession session, string text) {
            string[] words = text.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 2 || (words[0] != ":corp" && words[0] != ":alliance")) {
                return false;
            }
            ServerAccount account = session.Account;
            string name = words[1].Trim();
            List<ServerAccount> changed = new List<ServerAccount>();
            if (words[0] == ":corp") {
                ServerAccount member = _accounts.Find(a => a != account && a.Corp == name);
                account.Corp = name;
                account.Rank = member == null ? "Leader" : "Recruit";
                account.Alliance = member == null ? "" : member.Alliance;
                account.AllianceLeader = member != null && member.AllianceLeader;
                changed.Add(account);
            } else if (account.Corp.Length == 0 || account.Rank != "Leader") {
                session.Send("POPUP", true, "Only a corporation's leader can join an alliance.");
                return true;
            } else {
                bool found = _accounts.Find(a => a.Alliance == name) == null;
                changed.AddRange(_accounts.FindAll(a => a.Corp == account.Corp));
                foreach (ServerAccount a in changed) {
                    a.Alliance = name;
                    a.AllianceLeader = found;
                }
            }
            _accounts.Save();
            Log(account.Name + " is now in corp " + account.Corp + ", alliance " + account.Alliance);
            foreach (ServerSession other in _online.Values) {
                foreach (ServerAccount a in changed) {
                    if (IsOnline(a.Name)) {
                        SendPlayer(other, a);
                    }
                    other.Send("CORP", a.Corp, a.Alliance, a.AllianceLeader);
                }
            }
            SendCorp(session);
            return true;
        }

        /// <summary>PLAYER of every online member of the own corp and alliance, then CORP of each of their corps.</summary>
        private void SendCorp(ServerSession session) {
            ServerAccount account = session.Account;
            if (account.Corp.Length == 0) {
                return;
            }
            foreach (ServerSession other in _online.Values) {
                ServerAccount a = other.Account;
                if (a.Corp == account.Corp || (account.Alliance.Length > 0 && a.Alliance == account.Alliance)) {
                    SendPlayer(session, a);
                }
            }
            foreach (ServerAccount a in _accounts.FindAll(a => a.Corp == account.Corp || (account.Alliance.Length > 0 && a.Alliance == account.Alliance))) {
                session.Send("CORP", a.Corp, a.Alliance, a.AllianceLeader);
            }
        }
    }
}
