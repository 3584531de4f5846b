using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Items: the ship's and the bank's items, and the item requests. Each request is sent only
    /// when the item is where the request needs it; the server applies it and answers with the
    /// new inventory and bank.
    /// </summary>
    public partial class GameState {
        public void DoItemEquip(EquipmentItem item) {
            if (InInventory(item) && _myShip.GetEquippedItem(item.Type) != item) { _net.Send(new Request(Protocol.Equip, item.Code)); }
        }

        public void DoItemUnequip(EquipmentItem item) {
            if (InInventory(item) && _myShip.GetEquippedItem(item.Type) == item) { _net.Send(new Request(Protocol.Unequip, item.Code)); }
        }

        public void DoItemToBank(EquipmentItem item) {
            if (InInventory(item) && _myShip.GetEquippedItem(item.Type) != item) { _net.Send(new Request(Protocol.ToBank, item.Code)); }
        }

        public void DoItemFromBank(EquipmentItem item) {
            if (IsLoggedIn && item != null && _bank.Items.Contains(item)) { _net.Send(new Request(Protocol.FromBank, item.Code)); }
        }

        public void DoItemJettison(EquipmentItem item) {
            if (InInventory(item) && _myShip.GetEquippedItem(item.Type) != item) { _net.Send(new Request(Protocol.JettisonItem, item.Code)); }
        }

        public void DoItemSell(StarPort starPort, EquipmentItem item) {
            if (starPort == null) {
                ShowAlert("There is no starport here.");
            }
            else if (starPort == _local.StarPort && (InInventory(item) || (item != null && _bank.Items.Contains(item)))) {
                _net.Send(new Request(Protocol.SellItem, starPort.ID, item.Code));
            }
        }

        /// <summary>
        /// Sent when the item can be engineered that way and the bank holds its BlackDollar cost;
        /// without the cost the user is told.
        /// </summary>
        public void DoItemEngineer(EngineeringType type, EquipmentItem item) {
            if ((InInventory(item) || (IsLoggedIn && item != null && _bank.Items.Contains(item))) && item.CanUpgrade(type)) {
                var cost = item.GetEngineeringCost(type);
                if (cost > _bank.BlackDollars) {
                    ShowAlert("Not enough BlackDollars: engineering costs " + cost + ".");
                }
                else {
                    _net.Send(new Request(Protocol.Engineer, type, item.Code));
                }
            }
        }

        private bool InInventory(EquipmentItem item) {
            return IsLoggedIn && item != null && _myShip.Inventory.Contains(item);
        }

        /// <summary>
        /// INVENTORY of the own ship, the arriving own ship or a ship in the sector.
        /// </summary>
        private void ApplyInventory(Command c) {
            var id = c.GetInt(0);
            var ship = _myShip != null && _myShip.ID == id ? _myShip
                : _arrivedShip != null && _arrivedShip.ID == id ? _arrivedShip
                : _local.Get(id) as Ship;
            if (ship == null) {
                return;
            }
            var items = new List<EquipmentItem>();
            var equipped = new List<EquipmentItem>();
            for (var i = 1; i < c.Args.Length; i++) {
                var code = c.Args[i];
                var item = EquipmentItem.Parse(code.TrimStart('*'));
                items.Add(item);
                if (code.StartsWith("*")) {
                    equipped.Add(item);
                }
            }
            ship.SetItems(items, equipped);
            _ui.Show(new InventoryChangedEventArgs(this, ship));
        }

        /// <summary>
        /// The items from field i on.
        /// </summary>
        private static List<EquipmentItem> GetItems(Command c, int i) {
            var items = new List<EquipmentItem>();
            for (; i < c.Args.Length; i++) {
                items.Add(EquipmentItem.Parse(c.Args[i]));
            }
            return items;
        }
    }
}
