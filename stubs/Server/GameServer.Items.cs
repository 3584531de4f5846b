// Stand-in for the game's server (a host we do not rebuild): the items of each account's ship and bank, by
// plain rules: a few items for a new ship, equipping within the ship's equip points, bank and inventory
// capacities, jettison as cargo, scrapping at a starport and engineering for BlackDollars. An item's values
// (type, equip points, sell value, engineering cost and result) come from the library's item rules, which the
// client and the server share.
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;

namespace Server {
    public partial class ServerAccount {
        /// <summary>Codes of the items aboard, an equipped one prefixed "*" (null until the first items are given).</summary>
        public List<string> Inventory { get; set; }

        /// <summary>Codes of the banked items.</summary>
        public List<string> Bank { get; set; }
    }

    /// <summary>
    /// EQUIP, UNEQUIP, TOBANK, FROMBANK, JETTISONITEM, SELLITEM and ENGINEER; each answers with BANK, and with
    /// INVENTORY to everyone in the sector (who sees the ship's items).
    /// </summary>
    public partial class GameServer {
        private static readonly string[] ItemRequests = { "EQUIP", "UNEQUIP", "TOBANK", "FROMBANK", "JETTISONITEM", "SELLITEM", "ENGINEER" };

        /// <summary>INVENTORY of the own ship; a new ship first gets its starting items.</summary>
        private void SendItems(ServerSession session) {
            ServerAccount account = session.Account;
            if (account.Inventory == null) {
                ShipClass ship = ShipOf(account);
                account.Inventory = new List<string> {
                    "*" + WeaponCache.Get(WeaponClass.Laser, 2, ItemRarity.Common, 100, false, false).Code,
                    "*" + ArmorCache.Get(ArmorClass.Plating, 1, ItemRarity.Uncommon, 100, false, false).Code,
                    "*" + EngineCache.Get(EngineClass.Thruster, ItemRarity.Junk, 100, false, false).Code,
                    StorageCache.Get(StorageClass.Hold, 3, ItemRarity.Rare, 100, false, false).Code,
                    HarvesterCache.Get(HarvesterClass.Drill, ItemRarity.Common, 80, false, false).Code,
                    ComputerCache.Get(ComputerClass.Targeting, ship, ItemRarity.Uncommon, 100, false, true).Code,
                    WeaponCache.Get(WeaponClass.Railgun, 14, ItemRarity.Junk, 100, false, false).Code,
                };
                account.Bank = new List<string> {
                    WeaponCache.Get(WeaponClass.Missile, 4, ItemRarity.Rare, 100, false, false).Code,
                    SpecialCache.Get(SpecialClass.Cloak, ship, ItemRarity.UltraRare, 100, true, false).Code,
                };
                _accounts.Save();
            }
            SendInventory(session, account);
        }

        /// <summary>INVENTORY of the owner's ship, to a player who sees it.</summary>
        private static void SendInventory(ServerSession to, ServerAccount owner) {
            if (owner.Inventory != null) {
                to.Send("INVENTORY", new object[] { owner.ShipEntityId }.Concat(owner.Inventory).ToArray());
            }
        }

        /// <summary>BANK: the money and the banked items.</summary>
        private static void SendBank(ServerSession session) {
            ServerAccount a = session.Account;
            List<string> bank = a.Bank ?? new List<string>();
            session.Send("BANK", new object[] { a.Credits, a.BlackDollars, bank.Count }.Concat(bank).ToArray());
        }

        /// <summary>Applies one item request; a request the player's items do not allow is refused with a popup.</summary>
        private void HandleItem(ServerSession session, string name, string[] f) {
            ServerAccount account = session.Account;
            EquipmentItem item;
            string code = name == "SELLITEM" || name == "ENGINEER" ? Field(f, 2) : Field(f, 1);
            try {
                item = EquipmentItem.Parse(code);
            } catch (System.FormatException) {
                Log(account.Name + ": " + name + " of no item " + code);
                return;
            }
            string refusal = null;
            bool aboard = account.Inventory.Contains(code);
            if (name == "EQUIP" && aboard) {
                string old = Equipped(account, item.Type);
                int used = UsedEquipPoints(account);
                int max = ShipOf(account).BaseEquipPoints() + account.Level;
                int need = used - (old == null ? 0 : EquipmentItem.Parse(old.Substring(1)).EPCost) + item.EPCost;
                if (need > max) {
                    refusal = "Not enough equip points: " + item.LongName + " needs " + need + " of " + max + ".";
                } else {
                    if (old != null) {
                        Replace(account.Inventory, old, old.Substring(1));
                    }
                    Replace(account.Inventory, code, "*" + code);
                }
            } else if (name == "UNEQUIP") {
                Replace(account.Inventory, "*" + code, code);
            } else if (name == "TOBANK" && aboard) {
                refusal = account.Bank.Count >= account.BankCap ? "Your bank is full." : Move(account.Inventory, account.Bank, code);
            } else if (name == "FROMBANK" && account.Bank.Contains(code)) {
                refusal = account.Inventory.Count >= account.InventoryCap ? "Your inventory is full." : Move(account.Bank, account.Inventory, code);
            } else if (name == "JETTISONITEM" && aboard) {
                refusal = Jettison(session, item);
            } else if (name == "SELLITEM") {
                refusal = Scrap(session, ParseInt(Field(f, 1)), item, code);
            } else if (name == "ENGINEER") {
                refusal = Engineer(session, Field(f, 1), item, code);
            }
            if (refusal != null) {
                session.Send("POPUP", true, refusal);
            }
            _accounts.Save();
            foreach (ServerSession other in SessionsAt(Place(account))) {
                SendInventory(other, account);
            }
            SendBank(session);
            Harvest(session);
        }

        /// <summary>The item leaves the inventory and floats in the sector as cargo.</summary>
        private string Jettison(ServerSession session, EquipmentItem item) {
            ServerAccount account = session.Account;
            if (account.Rift) {
                return "Nothing can be jettisoned in the rift.";
            }
            account.Inventory.Remove(item.Code);
            WorldEntity cargo = Entity(World().Max(w => w.Id) + 1, account.X, account.Y, "CargoEntity", "", item.LongName, 0);
            World().Add(cargo);
            foreach (ServerSession other in SessionsAt(Place(account))) {
                SendEntity(other, cargo);
            }
            Log(account.Name + " jettisoned " + item.Code);
            return null;
        }

        /// <summary>An unequipped inventory item, or a banked one, sold to the sector's starport for its sell value.</summary>
        private string Scrap(ServerSession session, int starPortId, EquipmentItem item, string code) {
            ServerAccount account = session.Account;
            bool port = !account.Rift && World().Any(w => w.Id == starPortId && w.Type == "StarPort" && w.X == account.X && w.Y == account.Y);
            if (!port) {
                return "There is no starport here.";
            }
            if (!account.Inventory.Remove(code) && !account.Bank.Remove(code)) {
                return "You do not have " + item.LongName + " to scrap.";
            }
            account.Credits += item.StarPortSellValue;
            return null;
        }

        /// <summary>Engineers an inventory item (an equipped one stays equipped) or a banked one: pays its BlackDollar cost, then replaces or destroys it.</summary>
        private string Engineer(ServerSession session, string typeName, EquipmentItem item, string code) {
            ServerAccount account = session.Account;
            EngineeringType type;
            string star = !account.Inventory.Contains(code) && account.Inventory.Contains("*" + code) ? "*" : "";
            List<string> list = account.Inventory.Contains(star + code) ? account.Inventory : account.Bank.Contains(code) ? account.Bank : null;
            if (list == null || !System.Enum.TryParse(typeName, out type) || !item.CanUpgrade(type)) {
                return "That item cannot be engineered that way.";
            }
            int cost = item.GetEngineeringCost(type);
            if (cost > account.BlackDollars) {
                return "Not enough BlackDollars: engineering costs " + cost + ".";
            }
            account.BlackDollars -= cost;
            EquipmentItem result = item.GetUpgrade(type);
            if (result == null) {
                list.Remove(star + code);
            } else {
                Replace(list, star + code, star + result.Code);
            }
            Log(account.Name + " engineered " + code + " (" + type + ") for " + cost + " BlackDollars");
            return null;
        }

        /// <summary>The code ("*" first) of the equipped item of the type, null if none.</summary>
        private static string Equipped(ServerAccount account, ItemType type) {
            return account.Inventory.FirstOrDefault(c => c.StartsWith("*") && EquipmentItem.Parse(c.Substring(1)).Type == type);
        }

        /// <summary>Units of one harvest load: the equipped harvester's Harvest Rate (its "+15 Harvest Rate"), 0 without one.</summary>
        private static int HarvestLoad(ServerAccount account) {
            string harvester = Equipped(account, ItemType.Harvester);
            return harvester == null ? 0 : ParseInt(EquipmentItem.Parse(harvester.Substring(1)).Pros.Split(' ')[0]);
        }

        /// <summary>Equip points the equipped items take.</summary>
        private static int UsedEquipPoints(ServerAccount account) {
            return account.Inventory == null ? 0 : account.Inventory.Where(c => c.StartsWith("*")).Sum(c => EquipmentItem.Parse(c.Substring(1)).EPCost);
        }

        private static string Move(List<string> from, List<string> to, string code) {
            from.Remove(code);
            to.Add(code);
            return null;
        }

        private static void Replace(List<string> list, string old, string replacement) {
            int i = list.IndexOf(old);
            if (i >= 0) {
                list[i] = replacement;
            }
        }

        private static ShipClass ShipOf(ServerAccount account) {
            ShipClass ship;
            return System.Enum.TryParse(account.ShipClass, out ship) ? ship : ShipClass.AXON;
        }
    }
}
