// Stand-in for the game's server (a host we do not rebuild): the entities of a few sectors, the ships in them,
// attacks, follows, repairs, harvesting and resource jettison and transfer, by plain rules. Arrivals and exits are announced whenever a location is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TheInfiniteBlack.Library;

namespace Server {
    /// <summary>
    /// The sectors' entities and combat: ATTACK, FOLLOW, REPAIR, REPAIRWITH, PURCHASE FullRepair, RJETTISON and RTRANSFER.
    /// </summary>
    public partial class GameServer {
        public const int AttackCooldownMs = 2000;
        public const int RepairCooldownMs = 30000;
        /// <summary>BlackDollars a full repair costs.</summary>
        public const int FullRepairCost = 5;
        /// <summary>Damage an NPC does back to each attack.</summary>
        public const int NpcDamage = 4;
        public const int RespawnMs = 60000;
        /// <summary>Milliseconds between two harvest loads.</summary>
        public const int HarvestMs = 5000;

        private class WorldEntity {
            public int Id;
            public string Type;
            public string Kind;
            public string Title;
            /// <summary>The owner shown under the title (a garrison's corporation), "" for none.</summary>
            public string SubTitle = "";
            public string Relation;
            /// <summary>The owning player of a bought unit, -1 for none.</summary>
            public int PlayerId = -1;
            public int X;
            public int Y;
            /// <summary>In rift space (a unit bought there), else normal space.</summary>
            public bool Rift;
            public int Hull;
            public int MaxHull;
            public float Amount;
            public DateTime DeadUntil = DateTime.MinValue;

            public bool Alive {
                get { return DeadUntil <= DateTime.UtcNow; }
            }
        }

        /// <summary>The own ship's state of an account while the server runs.</summary>
        private class ShipState {
            public int Hull;
            public int Xp;
            public int Metals = 50;
            public int Organics;
            public int Gas;
            public int Radioactives;
            public int DarkMatter;
            public int Attacks;
            public int AttackTarget = -1;
            public int FollowTarget = -1;
            /// <summary>The asteroid harvested, -1 none; its next load comes at NextLoad.</summary>
            public int Harvesting = -1;
            public DateTime NextLoad;
            public DateTime NextAttack = DateTime.MinValue;
            public DateTime RepairReady = DateTime.MinValue;
        }

        /// <summary>Milliseconds between two attacks of a ship (tests shorten it).</summary>
        public int attackCooldownMs = AttackCooldownMs;
        /// <summary>Milliseconds between two harvest loads (tests shorten it).</summary>
        public int harvestMs = HarvestMs;

        private List<WorldEntity> _entities;
        private readonly Dictionary<string, ShipState> _ships = new Dictionary<string, ShipState>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<ServerSession, Tuple<int, int, bool>> _places = new Dictionary<ServerSession, Tuple<int, int, bool>>();
        private Timer _combatTimer;
        private Timer _harvestTimer;

        /// <summary>The entity id a player's ship follows, -1 none (tests read it).</summary>
        public int FollowTargetOf(string name) {
            lock (_lock) {
                ServerSession session = FindOnline(name);
                return session == null ? -1 : Ship(session).FollowTarget;
            }
        }

        /// <summary>Hull of a world entity, 0 once destroyed.</summary>
        public int HullOfEntity(int id) {
            lock (_lock) {
                WorldEntity e = World().FirstOrDefault(w => w.Id == id);
                return e == null || !e.Alive ? 0 : e.Hull;
            }
        }

        /// <summary>Moves an online player to a sector, as a move does.</summary>
        public void MoveTo(string name, int x, int y) {
            lock (_lock) {
                ServerSession session = FindOnline(name);
                if (session != null) {
                    session.Account.X = x;
                    session.Account.Y = y;
                    session.Account.Rift = false;
                    SendLocation(session);
                }
            }
        }

        private List<WorldEntity> World() {
            if (_entities == null) {
                _entities = new List<WorldEntity> {
                    Entity(1, EarthX, EarthY, "StarPort", "", "Earth Starport", 0),
                    Entity(2, EarthX, EarthY, "Planet", "Earth", "Earth", 5000),
                    Entity(3, EarthX, EarthY, "Npc", "PirateScout", "Pirate Scout", 60, "Enemy"),
                    Entity(4, EarthX, EarthY, "Asteroid", "Metal_II", "Metal Asteroid", 0),
                    Entity(5, EarthX, EarthY, "CargoEntity", "Metals", "Metals", 0, "Neutral", 25),
                    Entity(6, EarthX + 1, EarthY, "Npc", "PirateFrigate", "Pirate Frigate", 120, "Enemy", 1),
                    Entity(7, EarthX + 1, EarthY, "Asteroid", "Ice_I", "Ice Asteroid", 0),
                    Entity(8, EarthX + 1, EarthY, "Garrison", "", "Garrison", 1000, subTitle: "Earth Guard"),
                    Entity(9, EarthX + 1, EarthY, "DefensePlatform", "", "Defense Platform", 300),
                    Entity(10, EarthX + 1, EarthY, "Fighter", "", "Fighter", 40),
                    Entity(11, EarthX + 1, EarthY, "Repairdrone", "", "Repair Drone", 40),
                    Entity(12, EarthX + 1, EarthY, "Mine", "", "Mines", 20),
                    Entity(13, EarthX + 1, EarthY, "Intradictor", "", "Intradictor", 200),
                    Entity(14, EarthX + 1, EarthY, "CapturePoint", "", "Capture Point", 500),
                    Entity(15, EarthX + 1, EarthY, "CargoEntity", "Credits", "Credits", 0, "Neutral", 100),
                    Entity(16, EarthX + 1, EarthY, "CopperCargoCrate", "", "Copper Crate", 0),
                    Entity(17, EarthX - 1, EarthY, "Asteroid", "DarkMatter_I", "Dark Matter Asteroid", 0),
                    Entity(18, EarthX - 1, EarthY, "GoldCargoCrate", "", "Gold Crate", 0),
                    Entity(40, EarthX + 1, EarthY, "Planet", "Rocky", "New Haven", 3000),
                };
            }
            return _entities;
        }

        private static WorldEntity Entity(int id, int x, int y, string type, string kind, string title, int hull,
            string relation = "Neutral", float amount = 0, string subTitle = "") {
            return new WorldEntity { Id = id, X = x, Y = y, Type = type, Kind = kind, Title = title, Hull = hull, MaxHull = hull,
                Relation = relation, Amount = amount, SubTitle = subTitle };
        }

        private ShipState Ship(ServerSession session) {
            ShipState ship;
            if (!_ships.TryGetValue(session.Account.Name, out ship)) {
                ship = new ShipState { Hull = session.Account.MaxHull, Xp = LevelHelper.LevelXP[session.Account.Level] };
                _ships[session.Account.Name] = ship;
            }
            return ship;
        }

        private static Tuple<int, int, bool> Place(ServerAccount account) {
            return Tuple.Create(account.X, account.Y, account.Rift);
        }

        private List<ServerSession> SessionsAt(Tuple<int, int, bool> place) {
            return _online.Values.Where(o => Place(o.Account).Equals(place)).ToList();
        }

        private void Broadcast(Tuple<int, int, bool> place, string name, params object[] fields) {
            foreach (ServerSession other in SessionsAt(place)) {
                other.Send(name, fields);
            }
        }

        /// <summary>
        /// Exits to the old sector, the new sector's entities to the session, its arrival to the others there,
        /// the LOCATION, and then the ships following it come along (so the session sees them arrive).
        /// </summary>
        private void SendSector(ServerSession session) {
            ServerAccount account = session.Account;
            ShipState ship = Ship(session);
            Tuple<int, int, bool> place = Place(account);
            Tuple<int, int, bool> old;
            bool moved = _places.TryGetValue(session, out old) && !old.Equals(place);
            if (moved) {
                LeaveSector(session, old, "Left");
                ship.AttackTarget = -1;
            }
            _places[session] = place;
            session.Send("ENTITIES");
            SendShip(session, session);
            foreach (WorldEntity e in World().Where(w => w.Alive && w.X == account.X && w.Y == account.Y && w.Rift == account.Rift)) {
                SendEntity(session, e);
            }
            foreach (ServerSession other in SessionsAt(place).Where(o => o != session)) {
                SendPlayer(session, other.Account);
                SendShip(session, other);
                SendPlayer(other, account);
                SendShip(other, session);
            }
            ServerSession leader = _online.Values.FirstOrDefault(o => o.Account.ShipEntityId == ship.FollowTarget);
            if (leader == null || !Place(leader.Account).Equals(place)) {
                ship.FollowTarget = -1;
            }
            session.Send("TARGET", ship.AttackTarget, ship.FollowTarget);
            Harvest(session);
            session.Send("LOCATION", account.X, account.Y, account.Rift);
            if (!moved) {
                return;
            }
            foreach (ServerSession follower in SessionsAt(old).Where(o => Ship(o).FollowTarget == account.ShipEntityId)) {
                follower.Account.X = account.X;
                follower.Account.Y = account.Y;
                follower.Account.Rift = account.Rift;
                Log(follower.Account.Name + " follows " + account.Name);
                SendLocation(follower);
            }
        }

        /// <summary>The session's ship leaves the place: EXIT to the others, and their attacks on it end.</summary>
        private void LeaveSector(ServerSession session, Tuple<int, int, bool> place, string exitType) {
            int shipId = session.Account.ShipEntityId;
            foreach (ServerSession other in SessionsAt(place).Where(o => o != session)) {
                other.Send("EXIT", shipId, exitType);
                ShipState ship = Ship(other);
                if (ship.AttackTarget == shipId) {
                    ship.AttackTarget = -1;
                    other.Send("TARGET", ship.AttackTarget, ship.FollowTarget);
                }
            }
        }

        /// <summary>Called when a session closes.</summary>
        private void LeaveWorld(ServerSession session) {
            Tuple<int, int, bool> place;
            if (_places.TryGetValue(session, out place)) {
                _places.Remove(session);
                LeaveSector(session, place, "Left");
            }
        }

        private void SendEntity(ServerSession session, WorldEntity e) {
            session.Send("ENTER", e.Id, e.Type, e.Relation, e.Title, e.SubTitle, e.Hull, e.MaxHull, e.Kind, e.Amount, e.PlayerId);
            SendEntityDetails(session, e);
        }

        /// <summary>ENTER and SHIPDATA of the ship of <paramref name="owner"/> as <paramref name="to"/> sees it.</summary>
        private void SendShip(ServerSession to, ServerSession owner) {
            ServerAccount account = owner.Account;
            ShipState ship = Ship(owner);
            string relation = to == owner ? "Self" : account.Hardcore ? "Enemy" : "Neutral";
            to.Send("ENTER", account.ShipEntityId, "Ship", relation, account.Name, "", ship.Hull, account.MaxHull,
                account.ShipClass, account.Level, account.PlayerId);
            to.Send("SHIPDATA", account.ShipEntityId, ship.Xp, account.Hardcore, UsedEquipPoints(account), ship.Metals, ship.Organics, ship.Gas,
                ship.Radioactives, ship.DarkMatter);
            SendInventory(to, account);
        }

        private void Follow(ServerSession session, int targetId) {
            ShipState ship = Ship(session);
            ServerSession leader = SessionsAt(Place(session.Account))
                .FirstOrDefault(o => o != session && o.Account.ShipEntityId == targetId);
            ship.FollowTarget = leader == null ? -1 : targetId;
            session.Send("TARGET", ship.AttackTarget, ship.FollowTarget);
        }

        private void Attack(ServerSession session, int targetId) {
            ShipState ship = Ship(session);
            ship.AttackTarget = targetId == session.Account.ShipEntityId ? -1 : targetId;
            session.Send("TARGET", ship.AttackTarget, ship.FollowTarget);
            if (ship.AttackTarget < 0) {
                return;
            }
            if (_combatTimer == null) {
                _combatTimer = new Timer(CombatTick, null, 20, 20);
            }
            TryAttack(session);
        }

        private void CombatTick(object state) {
            lock (_lock) {
                foreach (ServerSession session in _online.Values.ToList()) {
                    if (session.Account != null && Ship(session).AttackTarget >= 0) {
                        TryAttack(session);
                    }
                }
                SendFights();
                foreach (WorldEntity e in World().Where(w => w.DeadUntil != DateTime.MinValue && w.Alive).ToList()) {
                    e.DeadUntil = DateTime.MinValue;
                    e.Hull = e.MaxHull;
                    foreach (ServerSession other in SessionsAt(Tuple.Create(e.X, e.Y, e.Rift))) {
                        SendEntity(other, e);
                    }
                }
            }
        }

        /// <summary>
        /// One attack when the cooldown is over: 10 damage plus 2 per level above 1, every third a critical
        /// for double; an NPC hits back. At 0 hull the target is destroyed for 50 XP, and the level follows the XP.
        /// </summary>
        private void TryAttack(ServerSession session) {
            ShipState ship = Ship(session);
            if (DateTime.UtcNow < ship.NextAttack) {
                return;
            }
            Tuple<int, int, bool> place = Place(session.Account);
            WorldEntity npc = World().FirstOrDefault(w => w.Id == ship.AttackTarget && w.Alive && w.MaxHull > 0
                && Tuple.Create(w.X, w.Y, w.Rift).Equals(place));
            ServerSession enemy = SessionsAt(place).FirstOrDefault(o => o != session && o.Account.ShipEntityId == ship.AttackTarget);
            if (npc == null && enemy == null) {
                ship.AttackTarget = -1;
                session.Send("TARGET", ship.AttackTarget, ship.FollowTarget);
                return;
            }
            ship.Attacks++;
            ship.NextAttack = DateTime.UtcNow.AddMilliseconds(attackCooldownMs);
            session.Send("COOLDOWN", "Attack", attackCooldownMs);
            bool critical = ship.Attacks % 3 == 0;
            int damage = (10 + 2 * (session.Account.Level - 1)) * (critical ? 2 : 1);
            string type = critical ? "Critical" : "Hit";
            if (npc != null) {
                npc.Hull = Math.Max(0, npc.Hull - damage);
                Broadcast(place, "COMBAT", session.Account.ShipEntityId, npc.Id, type, damage);
                Broadcast(place, "HULL", npc.Id, npc.Hull, npc.MaxHull);
                if (npc.Hull == 0) {
                    Log(session.Account.Name + " destroyed " + npc.Title);
                    npc.DeadUntil = DateTime.UtcNow.AddMilliseconds(RespawnMs);
                    Broadcast(place, "EXIT", npc.Id, "Destroyed");
                    ship.Xp += 50;
                    session.Account.Level = Array.FindLastIndex(LevelHelper.LevelXP, xp => xp <= ship.Xp);
                    foreach (ServerSession other in SessionsAt(place)) {
                        SendShip(other, session);
                    }
                    foreach (ServerSession other in SessionsAt(place).Where(o => Ship(o).AttackTarget == npc.Id)) {
                        Ship(other).AttackTarget = -1;
                        other.Send("TARGET", -1, Ship(other).FollowTarget);
                    }
                } else if (npc.Type == "Npc") {
                    Damage(session, npc.Id, NpcDamage);
                }
            } else {
                Damage(enemy, session.Account.ShipEntityId, damage, type);
            }
        }

        /// <summary>A ship takes damage; at 0 hull it is destroyed and wakes up repaired at Earth.</summary>
        private void Damage(ServerSession target, int attackerId, int damage, string type = "Hit") {
            ShipState ship = Ship(target);
            Tuple<int, int, bool> place = Place(target.Account);
            ship.Hull = Math.Max(0, ship.Hull - damage);
            Broadcast(place, "COMBAT", attackerId, target.Account.ShipEntityId, type, damage);
            Broadcast(place, "HULL", target.Account.ShipEntityId, ship.Hull, target.Account.MaxHull);
            if (ship.Hull > 0) {
                return;
            }
            Log(target.Account.Name + " was destroyed");
            LeaveSector(target, place, "Destroyed");
            _places.Remove(target);
            ship.Hull = target.Account.MaxHull;
            ship.AttackTarget = -1;
            ship.FollowTarget = -1;
            target.Account.X = EarthX;
            target.Account.Y = EarthY;
            target.Account.Rift = false;
            SendLocation(target);
        }

        /// <summary>Metal repair of a ship in the sector: 2 hull per metal of the repairing ship.</summary>
        private void Repair(ServerSession session, int targetId) {
            ShipState ship = Ship(session);
            ServerSession owner = SessionsAt(Place(session.Account)).FirstOrDefault(o => o.Account.ShipEntityId == targetId);
            if (owner == null) {
                return;
            }
            ShipState target = Ship(owner);
            int missing = owner.Account.MaxHull - target.Hull;
            if (missing <= 0) {
                session.Send("POPUP", true, "The hull is already full.");
                return;
            }
            if (ship.Metals <= 0) {
                session.Send("POPUP", true, "You have no metals to repair with.");
                return;
            }
            int heal = Math.Min(missing, ship.Metals * 2);
            ship.Metals -= (heal + 1) / 2;
            Heal(owner, session.Account.ShipEntityId, heal);
            SendShip(session, session);
        }

        /// <summary>Repair at the sector's starport: 1 credit per hull point.</summary>
        private void RepairWith(ServerSession session, int starPortId) {
            ShipState ship = Ship(session);
            ServerAccount account = session.Account;
            bool port = !account.Rift && World().Any(w => w.Id == starPortId && w.Type == "StarPort" && w.X == account.X && w.Y == account.Y);
            int missing = account.MaxHull - ship.Hull;
            if (!port) {
                session.Send("POPUP", true, "There is no starport here.");
            } else if (missing <= 0) {
                session.Send("POPUP", true, "The hull is already full.");
            } else if (account.Credits <= 0) {
                session.Send("POPUP", true, "You have no credits to repair with.");
            } else {
                int heal = Math.Min(missing, account.Credits);
                account.Credits -= heal;
                SendStore(session);
                Heal(session, session.Account.ShipEntityId, heal);
            }
        }

        /// <summary>Full repair of the own ship for BlackDollars, once per repair cooldown.</summary>
        private void FullRepair(ServerSession session) {
            ShipState ship = Ship(session);
            if (DateTime.UtcNow < ship.RepairReady) {
                session.Send("POPUP", true, "Full repair is not ready yet.");
            } else if (ship.Hull >= session.Account.MaxHull) {
                session.Send("POPUP", true, "The hull is already full.");
            } else if (session.Account.BlackDollars < FullRepairCost) {
                session.Send("POPUP", true, "Not enough BlackDollars.");
            } else {
                session.Account.BlackDollars -= FullRepairCost;
                SendStore(session);
                ship.RepairReady = DateTime.UtcNow.AddMilliseconds(RepairCooldownMs);
                session.Send("COOLDOWN", "Repair", RepairCooldownMs);
                Heal(session, session.Account.ShipEntityId, session.Account.MaxHull - ship.Hull);
            }
        }

        private static readonly string[] ResourceNames = { "Organics", "Gas", "Metals", "Radioactives", "DarkMatter" };

        private static int[] Amounts(ShipState ship) {
            return new[] { ship.Organics, ship.Gas, ship.Metals, ship.Radioactives, ship.DarkMatter };
        }

        private static void SetAmounts(ShipState ship, int[] a) {
            ship.Organics = a[0];
            ship.Gas = a[1];
            ship.Metals = a[2];
            ship.Radioactives = a[3];
            ship.DarkMatter = a[4];
        }

        /// <summary>The requested amounts (fields from index i), each at most what the ship holds; null if any is negative.</summary>
        private static int[] Requested(string[] f, int i, ShipState ship) {
            int[] held = Amounts(ship);
            int[] wanted = new int[5];
            for (int r = 0; r < 5; r++) {
                wanted[r] = Math.Min(ParseInt(Field(f, i + r)), held[r]);
                if (wanted[r] < 0) {
                    return null;
                }
            }
            return wanted;
        }

        /// <summary>RJETTISON: each resource dropped becomes a cargo entity in the sector.</summary>
        private void JettisonResources(ServerSession session, string[] f) {
            ShipState ship = Ship(session);
            ServerAccount account = session.Account;
            int[] wanted = Requested(f, 1, ship);
            if (wanted == null || account.Rift) {
                return;
            }
            int[] held = Amounts(ship);
            for (int r = 0; r < 5; r++) {
                if (wanted[r] == 0) {
                    continue;
                }
                held[r] -= wanted[r];
                WorldEntity cargo = Entity(World().Max(w => w.Id) + 1, account.X, account.Y, "CargoEntity", ResourceNames[r], ResourceNames[r], 0,
                    "Neutral", wanted[r]);
                World().Add(cargo);
                foreach (ServerSession other in SessionsAt(Place(account))) {
                    SendEntity(other, cargo);
                }
            }
            SetAmounts(ship, held);
            SendShip(session, session);
        }

        /// <summary>RTRANSFER: the resources go to a ship in the same sector.</summary>
        private void TransferResources(ServerSession session, string[] f) {
            ShipState ship = Ship(session);
            int targetId = ParseInt(Field(f, 1));
            ServerSession owner = SessionsAt(Place(session.Account)).FirstOrDefault(o => o != session && o.Account.ShipEntityId == targetId);
            int[] wanted = Requested(f, 2, ship);
            if (owner == null || wanted == null) {
                session.Send("POPUP", true, "That ship is not here.");
                return;
            }
            int[] mine = Amounts(ship);
            int[] theirs = Amounts(Ship(owner));
            // The target takes no more than its free cargo space.
            int free = Capacity(owner.Account) - theirs.Sum();
            for (int r = 0; r < 5; r++) {
                int n = Math.Min(wanted[r], free);
                free -= n;
                mine[r] -= n;
                theirs[r] += n;
            }
            SetAmounts(ship, mine);
            SetAmounts(Ship(owner), theirs);
            SendShip(session, session);
            SendShip(owner, owner);
            SendShip(session, owner);
            SendShip(owner, session);
        }

        /// <summary>The asteroid families by the resource they give, in ResourceNames order.</summary>
        private static readonly string[] AsteroidFamilies = { "Rock", "Ice", "Metal", "Radioactive", "DarkMatter" };

        private static int ResourceOf(WorldEntity asteroid) {
            return Array.FindIndex(AsteroidFamilies, asteroid.Kind.StartsWith);
        }

        /// <summary>
        /// HARVEST: a ship with a harvester equipped and room in its hold harvests the sector's asteroid, a load each
        /// harvestMs; without an asteroid, a harvester or room it stops. Sent while harvesting and when it stops.
        /// </summary>
        private void Harvest(ServerSession session) {
            ShipState ship = Ship(session);
            ServerAccount account = session.Account;
            WorldEntity asteroid = Here(session, "Asteroid");
            int load = HarvestLoad(account);
            int id = asteroid == null || load == 0 || Amounts(ship).Sum() >= Capacity(account) ? -1 : asteroid.Id;
            if (id < 0 && ship.Harvesting < 0) {
                return;
            }
            if (id != ship.Harvesting) {
                ship.NextLoad = DateTime.UtcNow.AddMilliseconds(harvestMs);
            }
            ship.Harvesting = id;
            session.Send("HARVEST", id, id < 0 ? "" : ResourceNames[ResourceOf(asteroid)], load,
                Math.Max(0, (int)(ship.NextLoad - DateTime.UtcNow).TotalMilliseconds));
            if (_harvestTimer == null) {
                _harvestTimer = new Timer(HarvestTick, null, 20, 20);
            }
        }

        /// <summary>Each due load adds the asteroid's resource within the free cargo room; then the next load (or a full hold ends it).</summary>
        private void HarvestTick(object state) {
            lock (_lock) {
                foreach (ServerSession session in _online.Values.Where(o => o.Account != null && Ship(o).Harvesting >= 0 && Ship(o).NextLoad <= DateTime.UtcNow).ToList()) {
                    ShipState ship = Ship(session);
                    WorldEntity asteroid = World().First(w => w.Id == ship.Harvesting);
                    int[] held = Amounts(ship);
                    held[ResourceOf(asteroid)] += Math.Min(HarvestLoad(session.Account), Capacity(session.Account) - held.Sum());
                    SetAmounts(ship, held);
                    SendShip(session, session);
                    ship.NextLoad = DateTime.UtcNow.AddMilliseconds(harvestMs);
                    Harvest(session);
                }
            }
        }

        private void Heal(ServerSession owner, int byId, int heal) {
            ShipState ship = Ship(owner);
            Tuple<int, int, bool> place = Place(owner.Account);
            ship.Hull += heal;
            Broadcast(place, "COMBAT", byId, owner.Account.ShipEntityId, "Repair", heal);
            Broadcast(place, "HULL", owner.Account.ShipEntityId, ship.Hull, owner.Account.MaxHull);
        }
    }
}
