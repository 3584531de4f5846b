/*
 * Keeps the client's view of the own sector's entities in step with the server, and tracks the
 * player's attack, follow and cooldown state. An ENTITIES command empties the local set and starts
 * a listing, and each ENTER then builds or reuses an entity; the listing ends when the next
 * location arrives, and until then arrival and gain events are not shown. The Do methods check
 * login, and DoAttack and DoFollow also check that the target is the object held locally, before
 * sending. ShowStatusChanges turns changes in the status headers into status events once per
 * frame.
 */
using System.Collections.Generic;
using System.Text;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The entities of the own sector, combat, following and repairs.
    /// </summary>
    public partial class GameState {
        private readonly Cooldown _attackCooldown = new Cooldown();
        private readonly Cooldown _moveCooldown = new Cooldown();
        private readonly Cooldown _repairCooldown = new Cooldown();
        /// <summary>
        /// Both targets are set by DoAttack and DoFollow before the server answers, replaced by
        /// TARGET, and cleared by ENTITIES or when the entity exits.
        /// </summary>
        private CombatEntity _myAttackTarget;
        private Entity _myFollowTarget;
        /// <summary>
        /// Holds the rendered text of the last combat event involving the own ship. The *Shown
        /// fields hold the last header ShowStatus reported, so each change is shown once.
        /// </summary>
        private string _attackStatus = string.Empty;
        private string _attackShown = string.Empty;
        private string _followShown = string.Empty;
        private string _courseShown = string.Empty;
        /// <summary>
        /// True from ENTITIES until the next LOCATION.
        /// </summary>
        private bool _listingSector;
        /// <summary>
        /// Never cleared, so it holds one object for every distinct ID entered during the session,
        /// across sector changes.
        /// </summary>
        private readonly Dictionary<int, Entity> _known = new Dictionary<int, Entity>();

        #region State

        public CombatEntity MyAttackTarget {
            get { return _myAttackTarget; }
        }

        public Entity MyFollowTarget {
            get { return _myFollowTarget; }
        }

        public Cooldown AttackCooldown {
            get { return _attackCooldown; }
        }

        public Cooldown MoveCooldown {
            get { return _moveCooldown; }
        }

        public Cooldown RepairCooldown {
            get { return _repairCooldown; }
        }

        public string AttackStatusHeader {
            // Empty when not attacking, which ShowStatus reports as the attack having ended.
            get { return _myAttackTarget == null ? string.Empty : "Attacking " + _myAttackTarget.Title; }
        }

        public string AttackStatus {
            get { return _attackStatus; }
        }

        public string FollowStatusHeader {
            get { return _myFollowTarget == null ? string.Empty : "Following " + _myFollowTarget.Title; }
        }

        /// <summary>
        /// Where the followed ship is, e.g. "In Sector 41,40".
        /// </summary>
        public string FollowStatus {
            get {
                var ship = _myFollowTarget as Ship;
                // Only a followed Ship whose player has a known location gives text. Any other
                // entity, or a player gone offline (ApplyPlayer sets Location to null), gives an
                // empty string.
                return ship == null || ship.Player == null || ship.Player.Location == null ? string.Empty : "In " + ship.Player.Location;
            }
        }

        #endregion

        #region Requests

        public void DoAttack(CombatEntity target) {
            // The target must be the very object held locally under its ID, so a reference kept
            // from an earlier sector is ignored. Null is allowed and sends ID -1.
            if (!IsLoggedIn || target == _myShip || (target != null && _local.Get(target.ID) != target)) {
                return;
            }
            // Set before the server answers; a later TARGET command overwrites it with the
            // server's choice.
            _myAttackTarget = target;
            _net.Send(new Request(Protocol.Attack, target == null ? -1 : target.ID));
        }

        public void DoFollow(Entity target) {
            if (!IsLoggedIn || target == _myShip || (target != null && _local.Get(target.ID) != target)) {
                return;
            }
            _myFollowTarget = target;
            _net.Send(new Request(Protocol.Follow, target == null ? -1 : target.ID));
        }

        public void DoResourcesJettison(int organics, int gas, int metals, int radioactives, int darkMatter) {
            // Nothing is sent unless the five amounts add up to more than zero.
            if (IsLoggedIn && organics + gas + metals + radioactives + darkMatter > 0) {
                _net.Send(new Request(Protocol.JettisonResources, organics, gas, metals, radioactives, darkMatter));
            }
        }

        public void DoResourcesTransfer(Ship target, int organics, int gas, int metals, int radioactives, int darkMatter) {
            if (IsLoggedIn && target != null && target != _myShip && organics + gas + metals + radioactives + darkMatter > 0) {
                _net.Send(new Request(Protocol.TransferResources, target.ID, organics, gas, metals, radioactives, darkMatter));
            }
        }

        public void ShowEntityDetail(Entity entity) {
            _ui.Show(new ShowEntityDetailEventArgs(this, entity));
        }

        #endregion

        #region Commands

        /// <summary>
        /// Both targets refer to the old sector's entities, so they are dropped with the local set.
        /// The own ship returns to the set only if an ENTER for its ID follows.
        /// </summary>
        private void ApplyEntities() {
            _listingSector = true;
            _local.Clear();
            _myAttackTarget = null;
            _myFollowTarget = null;
        }

        /// <summary>
        /// ENTER: the entity is created by its type (one the client has held before, such as the own
        /// ship, is updated in place, so its cards keep showing it) and added; it arrived unless the
        /// sector's entities are being listed for the own ship.
        /// </summary>
        private void ApplyEnter(Command c) {
            // Fields: 0 ID, 1 entity type, 2 relation, 3 and 4 passed to Set, 5 and 6 hull, 7 kind
            // (class or cargo name), 8 amount, 9 owner player ID (negative for none).
            var id = c.GetInt(0);
            var type = ParseEnum<EntityType>(c.GetString(1));
            var relation = ParseEnum<RelationType>(c.GetString(2));
            var kind = c.GetString(7);
            var amount = c.GetFloat(8);
            var playerId = c.GetInt(9);
            Entity known;
            // Lookup order is the local set, then the session cache, then the own ship by ID, and
            // only then a new object. For example, ID 12 seen in an earlier sector gets back its
            // old object from _known.
            var entity = _local.Get(id) ?? (_known.TryGetValue(id, out known) ? known : null) ?? (_myShip != null && _myShip.ID == id ? _myShip : CreateEntity(id, type, kind));
            // Refreshed on every ENTER, so the cache always holds the object now used for this ID.
            _known[id] = entity;
            entity.Set(c.GetString(3), c.GetString(4), relation);
            var combat = entity as CombatEntity;
            if (combat != null) {
                combat.SetHull(c.GetInt(5), c.GetInt(6));
            }
            var owned = entity as PlayerCombatEntity;
            if (owned != null && playerId >= 0) {
                owned.SetPlayer(_players.GetOrAdd(playerId));
            }
            var ship = entity as Ship;
            if (ship != null) {
                // Set receives the ship's current Player again, so the SetPlayer call above is
                // what changes the owner; kind names the ship class here.
                ship.Set(ship.Player, ParseEnum<ShipClass>(kind), amount);
            }
            var npc = entity as Npc;
            if (npc != null) {
                // For NPCs the amount carries the level, truncated: 3.7 gives NpcLevel 3.
                npc.SetClass(ParseEnum<NpcClass>(kind), (NpcLevel)(int)amount);
            }
            var asteroid = entity as Asteroid;
            if (asteroid != null) {
                asteroid.SetClass(ParseEnum<AsteroidClass>(kind));
            }
            var planet = entity as Planet;
            if (planet != null) {
                planet.SetClass(ParseEnum<PlanetClass>(kind));
            }
            var money = entity as CargoMoney;
            var resource = entity as CargoResource;
            if (money != null) {
                // Only the matching currency gets the amount: kind "Credits" with amount 250 gives
                // SetMoney(250, 0).
                money.SetMoney(kind == "Credits" ? (int)amount : 0, kind == "BlackDollars" ? (int)amount : 0);
            }
            else if (resource != null) {
                resource.SetResource(ParseEnum<ResourceType>(kind), (int)amount);
            }
            // Added and announced only when not already local, so a repeated ENTER updates the
            // entity without a second arrival event.
            if (_local.Get(id) == null) {
                _local.Add(entity);
                if (!_listingSector) {
                    _ui.Show(new EntityArriveEventArgs(this, entity));
                }
            }
        }

        /// <summary>
        /// For cargo, kind picks the subtype: "Credits" or "BlackDollars" gives money, any other
        /// non-empty kind gives a resource, and an empty kind gives plain cargo. Unlisted types
        /// also become plain cargo.
        /// </summary>
        private Entity CreateEntity(int id, EntityType type, string kind) {
            switch (type) {
                case EntityType.Ship:
                    return new Ship(this, id);
                case EntityType.StarPort:
                    return new StarPort(this, id);
                case EntityType.Npc:
                    return new Npc(this, id);
                case EntityType.Asteroid:
                    return new Asteroid(this, id);
                case EntityType.Planet:
                    return new Planet(this, id);
                case EntityType.Garrison:
                    return new Garrison(this, id);
                case EntityType.DefensePlatform:
                    return new DefensePlatform(this, id);
                case EntityType.Fighter:
                    return new Fighter(this, id);
                case EntityType.Intradictor:
                    return new Intradictor(this, id);
                case EntityType.Mine:
                    return new Mines(this, id);
                case EntityType.Repairdrone:
                    return new RepairDrone(this, id);
                case EntityType.CapturePoint:
                    return new CapturePoint(this, id);
                case EntityType.CargoEntity:
                    if (kind == "Credits" || kind == "BlackDollars") {
                        return new CargoMoney(this, id);
                    }
                    return string.IsNullOrEmpty(kind) ? new CargoEntity(this, id, type) : new CargoResource(this, id);
                default:
                    return new CargoEntity(this, id, type);
            }
        }

        private void ApplyShipData(Command c) {
            var ship = _local.Get(c.GetInt(0)) as Ship;
            if (ship == null) {
                return;
            }
            // Holdings are sampled before and after the update so the differences can be reported;
            // the array order matches HoldingNames.
            var before = Holdings(ship);
            ship.SetDetails(c.GetInt(1), c.GetBool(2), c.GetInt(3));
            ship.SetCargo(c.GetInt(4), c.GetInt(5), c.GetInt(6), c.GetInt(7), c.GetInt(8));
            var after = Holdings(ship);
            // Gains are shown only for the own ship and never during a listing, so cargo data sent
            // with a sector listing is not reported as gained.
            if (ship == _myShip && !_listingSector) {
                for (var i = 0; i < after.Length; i++) {
                    ShowGain(before[i], after[i], HoldingNames[i]);
                }
            }
            // Raised for every ship update, whether or not a listing is running.
            _ui.Show(new ResourcesChangedEventArgs(this, ship));
        }

        private void ApplyExit(Command c) {
            var entity = _local.Get(c.GetInt(0));
            // EXIT never removes the own ship from the local set.
            if (entity == null || entity == _myShip) {
                return;
            }
            _local.Remove(entity);
            if (entity == _myAttackTarget) {
                _myAttackTarget = null;
            }
            if (entity == _myFollowTarget) {
                _myFollowTarget = null;
            }
            // The targets are already cleared when listeners receive the exit event.
            _ui.Show(new EntityExitEventArgs(this, entity, ParseEnum<EntityExitType>(c.GetString(1))));
        }

        private void ApplyHull(Command c) {
            var entity = _local.Get(c.GetInt(0)) as CombatEntity;
            if (entity != null) {
                entity.SetHull(c.GetInt(1), c.GetInt(2));
            }
        }

        /// <summary>
        /// COMBAT: each attack is a game event; the attack status tells the last attack on or by the
        /// own ship; a hit on the own ship flashes when the CombatFlash setting is on.
        /// </summary>
        private void ApplyCombat(Command c) {
            // Either side is null when its ID is not in the local set; the event is still shown.
            var attacker = _local.Get(c.GetInt(0));
            var target = _local.Get(c.GetInt(1));
            var type = ParseEnum<AttackEventType>(c.GetString(2));
            var e = new CombatEventArgs(this, attacker, target, type, c.GetInt(3));
            _ui.Show(e);
            // Only attacks by or on the own ship change the attack status.
            if (_myShip == null || (attacker != _myShip && target != _myShip)) {
                return;
            }
            var text = new StringBuilder();
            e.AppendText(text);
            _attackStatus = text.ToString();
            if (target == _myShip && _accounts.systemSettings.CombatFlash) {
                _ui.Show(new CombatFlashEventArgs(this, type));
            }
        }

        private void ApplyTarget(Command c) {
            // The server's targets replace the client's. An ID not held locally clears a target,
            // and a non-combat entity as attack target becomes null through the cast.
            _myAttackTarget = _local.Get(c.GetInt(0)) as CombatEntity;
            _myFollowTarget = _local.Get(c.GetInt(1));
        }

        private void ApplyCooldown(Command c) {
            // The cooldown name picks the timer: "Repair" with value 30 calls
            // _repairCooldown.Set(30). An unknown name sets nothing.
            var cooldown = c.GetString(0) == "Attack" ? _attackCooldown : c.GetString(0) == "Repair" ? _repairCooldown
                : c.GetString(0) == Protocol.MoveCooldown ? _moveCooldown : c.GetString(0) == Protocol.EarthJumpCooldown ? _earthJumpTime : null;
            if (cooldown != null) {
                cooldown.Set(c.GetInt(1));
            }
            // An unknown name leaves cooldown null, which never equals the readonly _moveCooldown,
            // so only move cooldowns reach the course controller.
            if (cooldown == _moveCooldown) {
                _course.OnMoveAnswered();
            }
        }

        /// <summary>
        /// Must keep the same order as the array Holdings returns, since the two are matched by
        /// index.
        /// </summary>
        private static readonly string[] HoldingNames = { "XP", "Metals", "Organics", "Gas", "Radioactives", "Dark Matter" };

        private static int[] Holdings(Ship ship) {
            return new[] { ship.XP, ship.Metals, ship.Organics, ship.Gas, ship.Radioactives, ship.DarkMatter };
        }

        /// <summary>
        /// What the own side gained, as a game event.
        /// </summary>
        private void ShowGain(int before, int after, string what) {
            // Losses and unchanged values produce nothing. For example, Metals going from 1200 to
            // 1450 shows "You gained 250 Metals."
            if (after > before) {
                _ui.Show(new StatusEventArgs(this, GameEventType.Gain, RelationType.Self, string.Format("You gained {0:#,##0} {1}.", after - before, what)));
            }
        }

        /// <summary>
        /// Shows a status line's header as a game event when it changed since last shown; an
        /// emptied line shows the ended text.
        /// </summary>
        private void ShowStatus(GameEventType type, string header, string ended, ref string shown) {
            // Each shown field starts empty, so an empty header at start shows nothing. Only a
            // change to a non-empty header and back shows the ended text.
            if (header == shown) {
                return;
            }
            shown = header;
            // A non-empty header gets a full stop, so "Following Alpha" shows as "Following
            // Alpha.". An emptied header shows, for example, "Attack ended.".
            _ui.Show(new StatusEventArgs(this, type, RelationType.Self, header.Length > 0 ? header + "." : ended));
        }

        /// <summary>
        /// Called each frame while logged in: the attack, follow and course status changes.
        /// </summary>
        private void ShowStatusChanges() {
            ShowStatus(GameEventType.Attack, AttackStatusHeader, "Attack ended.", ref _attackShown);
            ShowStatus(GameEventType.Follow, FollowStatusHeader, "Follow ended.", ref _followShown);
            // The course header is empty when the course has no steps; otherwise it is
            // CourseStatusHeader, a colon, and the destination.
            ShowStatus(GameEventType.Course, _course.Count == 0 ? string.Empty : CourseStatusHeader + ": " + _course.Destination, "Course ended.", ref _courseShown);
        }

        #endregion
    }
}
