// Stand-in for the game's server (a host we do not rebuild): starport trade (resources and items), the planets'
// ship factory and terraforming, garrisons (research and item bank) and trades between two players, by plain
// rules. Prices, capacities and research values come from the library's rules, which client and server share.
using System;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;

namespace Server {
    public partial class ServerAccount {
        /// <summary>Ship classes bought besides the starter (ShipClass names).</summary>
        public List<string> Ships { get; set; } = new List<string>();
        public int RewardPoints { get; set; }
        public int CombatPoints { get; set; }
    }

    /// <summary>
    /// BUY, SELL, SELLALL, BUYITEM, BUYSHIP, SWAPSHIP, DEVELOP, RESEARCH, TOGARRISON, FROMGARRISON, TRADE and TRADECANCEL.
    /// </summary>
    public partial class GameServer {
        /// <summary>Research units one BlackDollar gives.</summary>
        public const int BlackDollarResearchUnits = 20;

        private static readonly string[] TradeRequests = {
            "BUY", "SELL", "SELLALL", "BUYITEM", "BUYSHIP", "SWAPSHIP", "DEVELOP", "RESEARCH", "TOGARRISON", "FROMGARRISON", "TRADE", "TRADECANCEL"
        };

        /// <summary>A planet's or garrison's development: its level (garrison), progress, technologies and bank.</summary>
        private class Development {
            public int Level = 2;
            public float Progress;
            public List<string> Techs = new List<string>();
            public List<string> Bank = new List<string>();
        }

        /// <summary>An open trade: the terms (the TRADE fields after isFinal) and who proposed them.</summary>
        private class OpenTrade {
            public int ProposedBy;
            public string[] Terms;
        }

        private readonly Dictionary<int, Development> _developments = new Dictionary<int, Development>();
        private readonly Dictionary<string, OpenTrade> _trades = new Dictionary<string, OpenTrade>();

        /// <summary>The items every starport sells.</summary>
        private static readonly string[] StarPortItems = {
            WeaponCache.Get(WeaponClass.Laser, 3, ItemRarity.Uncommon, 100, false, false).Code,
            ArmorCache.Get(ArmorClass.Plating, 2, ItemRarity.Common, 100, false, false).Code,
            HarvesterCache.Get(HarvesterClass.Drill, ItemRarity.Rare, 100, false, false).Code,
        };

        private Development DevelopmentOf(int id) {
            Development d;
            if (!_developments.TryGetValue(id, out d)) {
                d = new Development();
                _developments[id] = d;
            }
            return d;
        }

        /// <summary>The entity of that type in the session's sector (with that id unless id is -1), or null.</summary>
        private WorldEntity Here(ServerSession session, string type, int id = -1) {
            ServerAccount a = session.Account;
            return a.Rift ? null : World().FirstOrDefault(w => w.Alive && w.Type == type && w.X == a.X && w.Y == a.Y && (id < 0 || w.Id == id));
        }

        /// <summary>What a client learns of an entity besides its ENTER: a starport's items, a planet's progress
        /// (with the player's ships), a garrison's development.</summary>
        private void SendEntityDetails(ServerSession session, WorldEntity e) {
            if (e.Type == "StarPort") {
                session.Send("STARPORT", new object[] { e.Id }.Concat(StarPortItems).ToArray());
            } else if (e.Type == "Planet") {
                session.Send("PLANET", e.Id, DevelopmentOf(e.Id).Progress);
                ServerAccount a = session.Account;
                session.Send("SHIPS", new object[] { a.RewardPoints, a.CombatPoints, a.ShipClass }.Concat(a.Ships).ToArray());
            } else if (e.Type == "Garrison") {
                Development d = DevelopmentOf(e.Id);
                session.Send("GARRISON", new object[] { e.Id, d.Level, d.Progress, string.Join(",", d.Techs) }.Concat(d.Bank).ToArray());
            }
        }

        private void SendToSector(ServerSession session, WorldEntity e) {
            foreach (ServerSession other in SessionsAt(Place(session.Account))) {
                SendEntity(other, e);
            }
        }

        private void HandleTrade(ServerSession session, string name, string[] f) {
            string refusal;
            if (name == "TRADE" || name == "TRADECANCEL") {
                refusal = name == "TRADE" ? Trade(session, f) : CancelTrade(session, ParseInt(Field(f, 1)));
            } else if (name == "BUY" || name == "SELL" || name == "SELLALL" || name == "BUYITEM") {
                refusal = Here(session, "StarPort") == null ? "There is no starport here." : Market(session, name, f);
            } else if (name == "BUYSHIP" || name == "SWAPSHIP") {
                refusal = Factory(session, name, Field(f, 1), Field(f, 2));
            } else {
                refusal = GarrisonOrPlanet(session, name, f);
            }
            if (refusal != null) {
                session.Send("POPUP", true, refusal);
            }
            _accounts.Save();
        }

        /// <summary>Resources are bought within the free cargo space and the credits, sold up to what the ship holds.</summary>
        private string Market(ServerSession session, string name, string[] f) {
            ServerAccount account = session.Account;
            ShipState ship = Ship(session);
            int[] held = Amounts(ship);
            if (name == "BUYITEM") {
                return BuyItem(session, Field(f, 2), Field(f, 3));
            }
            int[] wanted = name == "SELLALL" ? held.Select((n, r) => r == 2 && Field(f, 1) == "1" ? 0 : n).ToArray()
                : name == "SELL" ? Requested(f, 1, ship) : Enumerable.Range(1, 5).Select(i => Math.Max(0, ParseInt(Field(f, i)))).ToArray();
            if (wanted == null) {
                return null;
            }
            int free = Capacity(account) - held.Sum();
            for (int r = 0; r < 5; r++) {
                ResourceType type = (ResourceType)r;
                if (name == "BUY") {
                    int n = Math.Min(wanted[r], Math.Min(free, account.Credits / type.BuyCost(1)));
                    account.Credits -= type.BuyCost(n);
                    held[r] += n;
                    free -= n;
                } else {
                    account.Credits += type.SellValue(wanted[r]);
                    held[r] -= wanted[r];
                }
            }
            SetAmounts(ship, held);
            SendShip(session, session);
            SendBank(session);
            return null;
        }

        /// <summary>Resources the account's ship holds in all.</summary>
        private static int Capacity(ServerAccount account) {
            return ShipOf(account).ResourceCapacity();
        }

        private string BuyItem(ServerSession session, string currencyName, string code) {
            ServerAccount account = session.Account;
            CurrencyType currency;
            if (!StarPortItems.Contains(code) || !Enum.TryParse(currencyName, out currency)) {
                return "The starport does not sell that.";
            }
            EquipmentItem item = EquipmentItem.Parse(code);
            bool credits = currency == CurrencyType.Credits;
            int price = credits ? item.ActualCreditValue : item.BlackDollarValue();
            if (price > (credits ? account.Credits : account.BlackDollars)) {
                return "You cannot afford " + item.LongName + ".";
            }
            if (account.Inventory.Count >= account.InventoryCap) {
                return "Your inventory is full.";
            }
            if (credits) {
                account.Credits -= price;
            } else {
                account.BlackDollars -= price;
            }
            account.Inventory.Add(code);
            Log(account.Name + " bought " + code + " for " + price + " " + currency);
            SendItems(session);
            SendBank(session);
            return null;
        }

        /// <summary>A class is bought at a planet that builds it, for its price; an owned class can be flown.</summary>
        private string Factory(ServerSession session, string name, string className, string currencyName) {
            ServerAccount account = session.Account;
            ShipClass shipClass;
            CurrencyType currency = CurrencyType.Credit;
            WorldEntity planet = Here(session, "Planet");
            PlanetClass planetClass;
            if (!Enum.TryParse(className, out shipClass) || (name == "BUYSHIP" && !Enum.TryParse(currencyName, out currency))) {
                return "No such ship.";
            }
            bool owned = account.ShipClass == className || account.Ships.Contains(className);
            if (name == "SWAPSHIP") {
                if (!owned) {
                    return "You do not own a " + shipClass.Name() + ".";
                }
                account.ShipClass = className;
                foreach (ServerSession other in SessionsAt(Place(account))) {
                    SendShip(other, session);
                }
                return null;
            }
            if (planet == null || !Enum.TryParse(planet.Kind, out planetClass) || !planetClass.CanBuildShip(shipClass) || !shipClass.CanBuy(currency)) {
                return "This planet does not build that ship for that.";
            }
            int cost = shipClass.Cost(currency);
            int funds = currency == CurrencyType.Credit ? account.Credits : currency == CurrencyType.BlackDollar ? account.BlackDollars
                : currency == CurrencyType.RewardPoint ? account.RewardPoints : account.CombatPoints;
            if (owned || cost > funds) {
                return owned ? "You already own that ship." : "You cannot afford that ship.";
            }
            if (currency == CurrencyType.Credit) {
                account.Credits -= cost;
            } else if (currency == CurrencyType.BlackDollar) {
                account.BlackDollars -= cost;
            } else if (currency == CurrencyType.RewardPoint) {
                account.RewardPoints -= cost;
            } else {
                account.CombatPoints -= cost;
            }
            account.Ships.Add(className);
            Log(account.Name + " bought a " + className + " for " + cost + " " + currency);
            SendBank(session);
            SendEntityDetails(session, planet);
            return null;
        }

        /// <summary>DEVELOP, RESEARCH, TOGARRISON and FROMGARRISON. A donation's research units raise the progress by the
        /// unit's value for the planet's class (the garrison's level); a full progress raises the class or level.</summary>
        private string GarrisonOrPlanet(ServerSession session, string name, string[] f) {
            ServerAccount account = session.Account;
            WorldEntity target = name == "DEVELOP" ? Here(session, "Planet", ParseInt(Field(f, 1))) ?? Here(session, "Garrison", ParseInt(Field(f, 1)))
                : Here(session, "Garrison");
            if (target == null) {
                return "That is not here.";
            }
            Development d = DevelopmentOf(target.Id);
            if (name == "RESEARCH") {
                TechnologyType tech;
                if (!Enum.TryParse(Field(f, 1), out tech) || d.Techs.Contains(tech.ToString()) || d.Techs.Count >= d.Level) {
                    return "That cannot be researched now.";
                }
                d.Techs.Add(tech.ToString());
            } else if (name == "TOGARRISON" || name == "FROMGARRISON") {
                string code = Field(f, 1);
                List<string> from = name == "TOGARRISON" ? account.Inventory : d.Bank;
                if (!from.Contains(code) || (name == "FROMGARRISON" && account.Inventory.Count >= account.InventoryCap)) {
                    return "That item cannot be moved.";
                }
                Move(from, name == "TOGARRISON" ? d.Bank : account.Inventory, code);
                SendItems(session);
            } else {
                string refusal = Donate(session, target, d, Field(f, 2), ParseInt(Field(f, 3)));
                if (refusal != null) {
                    return refusal;
                }
            }
            foreach (ServerSession other in SessionsAt(Place(account))) {
                SendEntityDetails(other, target);
            }
            return null;
        }

        private string Donate(ServerSession session, WorldEntity target, Development d, string what, int amount) {
            ServerAccount account = session.Account;
            ShipState ship = Ship(session);
            ResourceType resource;
            PlanetClass planetClass = target.Type == "Garrison" ? (PlanetClass)Math.Min(d.Level, (int)PlanetClass.Earth) : PlanetClass.Earth;
            if (target.Type == "Planet" && (!Enum.TryParse(target.Kind, out planetClass) || planetClass >= PlanetClass.Advanced)) {
                return "This planet cannot be terraformed further.";
            }
            int units;
            if (what == "BlackDollars") {
                if (amount <= 0 || amount > account.BlackDollars) {
                    return "Not enough BlackDollars.";
                }
                account.BlackDollars -= amount;
                units = amount * BlackDollarResearchUnits;
                SendBank(session);
            } else if (Enum.TryParse(what, out resource)) {
                int[] held = Amounts(ship);
                int n = Math.Min(Math.Max(0, amount), held[(int)resource]);
                held[(int)resource] -= n;
                SetAmounts(ship, held);
                units = resource.ResearchUnitValue(n);
                SendShip(session, session);
            } else {
                return "Nothing to donate.";
            }
            d.Progress += units * planetClass.ResearchUnitProgressValue();
            Log(account.Name + " donated " + units + " RU to " + target.Title);
            for (; d.Progress >= 1f; d.Progress -= 1f) {
                if (target.Type == "Garrison") {
                    d.Level = Math.Min(d.Level + 1, Util.NUMERALS.Length - 1);
                } else if (planetClass < PlanetClass.Advanced) {
                    planetClass++;
                    target.Kind = planetClass.ToString();
                    SendToSector(session, target);
                }
            }
            return null;
        }

        private static string TradeKey(int a, int b) {
            return Math.Min(a, b) + "|" + Math.Max(a, b);
        }

        /// <summary>
        /// TRADE: terms that are not final are a proposal, sent to the other side as final (it is what the proposer
        /// accepts). Final terms accept the other side's proposal: the trade completes on the proposed terms.
        /// </summary>
        private string Trade(ServerSession session, string[] f) {
            ServerAccount account = session.Account;
            int firstId = ParseInt(Field(f, 2));
            int secondId = ParseInt(Field(f, 6));
            int otherId = firstId == account.PlayerId ? secondId : firstId;
            ServerSession other = SessionsAt(Place(account)).FirstOrDefault(o => o != session && o.Account.PlayerId == otherId);
            if (other == null || (firstId != account.PlayerId && secondId != account.PlayerId)) {
                session.Send("TRADEFAILED", "That player is not here.");
                return "That player is not here.";
            }
            string key = TradeKey(firstId, secondId);
            OpenTrade open;
            if (Field(f, 1) == "1" && _trades.TryGetValue(key, out open) && open.ProposedBy == otherId) {
                _trades.Remove(key);
                return CompleteTrade(session, other, open.Terms);
            }
            _trades[key] = new OpenTrade { ProposedBy = account.PlayerId, Terms = f.Skip(2).Take(8).ToArray() };
            other.Send("TRADE", new object[] { true }.Concat(_trades[key].Terms).ToArray());
            return null;
        }

        private string CancelTrade(ServerSession session, int otherId) {
            if (_trades.Remove(TradeKey(session.Account.PlayerId, otherId))) {
                ServerSession other = _online.Values.FirstOrDefault(o => o.Account.PlayerId == otherId);
                if (other != null) {
                    other.Send("POPUP", true, session.Account.Name + " cancelled the trade.");
                    other.Send("TRADEFAILED", session.Account.Name + " cancelled the trade.");
                }
            }
            return null;
        }

        /// <summary>Each side gives its credits, BlackDollars and (unequipped) item, if it has them all.</summary>
        private string CompleteTrade(ServerSession session, ServerSession other, string[] terms) {
            ServerSession[] sides = terms[0] == session.Account.PlayerId.ToString() ? new[] { session, other } : new[] { other, session };
            for (int s = 0; s < 2; s++) {
                ServerAccount giver = sides[s].Account;
                int i = 4 * s;
                if (ParseInt(terms[i + 1]) < 0 || ParseInt(terms[i + 2]) < 0 || giver.Credits < ParseInt(terms[i + 1])
                    || giver.BlackDollars < ParseInt(terms[i + 2]) || (terms[i + 3].Length > 0 && !giver.Inventory.Contains(terms[i + 3]))) {
                    foreach (ServerSession side in sides) {
                        side.Send("TRADEFAILED", giver.Name + " does not have what they offered.");
                    }
                    return giver.Name + " does not have what they offered.";
                }
            }
            for (int s = 0; s < 2; s++) {
                ServerAccount giver = sides[s].Account;
                ServerAccount taker = sides[1 - s].Account;
                int i = 4 * s;
                giver.Credits -= ParseInt(terms[i + 1]);
                taker.Credits += ParseInt(terms[i + 1]);
                giver.BlackDollars -= ParseInt(terms[i + 2]);
                taker.BlackDollars += ParseInt(terms[i + 2]);
                if (terms[i + 3].Length > 0) {
                    Move(giver.Inventory, taker.Inventory, terms[i + 3]);
                }
            }
            foreach (ServerSession side in sides) {
                SendItems(side);
                SendBank(side);
                side.Send("POPUP", true, "Trade between " + sides[0].Account.Name + " and " + sides[1].Account.Name + " complete.");
            }
            Log("trade complete: " + string.Join(" ", terms));
            return null;
        }
    }
}
