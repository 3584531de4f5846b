/*
 * Builds starport, factory, development, research and garrison-item requests after checking them
 * against what the client holds. Also applies the server's starport, planet, garrison, ships and
 * trade answers to local entities, owned ship classes and point totals. CanBuyShip is the shared
 * gate for the ship factory; it reads the bank and the point totals stored by ApplyShips.
 * ApplyTrade fills both sides of a TradeEventArgs from one command before deciding whether to show
 * it.
 */
using System;
using System.Linq;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Starport trade, the ship factory, terraforming, garrisons and trades between players. Each
    /// request is sent only where the sector has what it needs; the server applies it and answers
    /// with the ship's cargo, the bank, the items and the planet's or garrison's state.
    /// </summary>
    public partial class GameState {
        /// <summary>
        /// Records which ship classes the player owns; CanBuyShip and DoSwapShips read its indexer
        /// as a bool.
        /// </summary>
        private readonly ShipCollection _ships = new ShipCollection();
        /// <summary>
        /// Point balances from the last SHIPS command, which CanBuyShip uses as funds.
        /// </summary>
        private int _rewardPoints;
        private int _combatPoints;

        public ShipCollection Ships {
            get { return _ships; }
        }

        public bool CanBuyShip(ShipClass shipClass, CurrencyType currency) {
            var planet = _local.Planet;
            // Refuses when no planet is local, the planet's class cannot build this ship, the ship
            // class cannot be bought with this currency, or the class is already owned.
            if (!IsLoggedIn || planet == null || !planet.Class.CanBuildShip(shipClass) || !shipClass.CanBuy(currency) || _ships[shipClass]) {
                return false;
            }
            // Credits and black dollars come from the bank, reward points from the stored total,
            // and any other currency uses combat points. A class costing 500 reward points with
            // 620 stored returns true.
            var funds = currency == CurrencyType.Credit ? _bank.Credits : currency == CurrencyType.BlackDollar ? _bank.BlackDollars
                : currency == CurrencyType.RewardPoint ? _rewardPoints : _combatPoints;
            return funds >= shipClass.Cost(currency);
        }

        public void DoResourcesBuy(int organics, int gas, int metals, int radioactives, int darkMatter) {
            SendResources(Protocol.Buy, organics, gas, metals, radioactives, darkMatter);
        }

        public void DoResourcesSell(int organics, int gas, int metals, int radioactives, int darkMatter) {
            SendResources(Protocol.Sell, organics, gas, metals, radioactives, darkMatter);
        }

        public void DoResourcesSellAll() {
            // The boolean argument is true only for the variant that keeps metals.
            if (IsLoggedIn && _local.StarPort != null) { _net.Send(new Request(Protocol.SellAll, false)); }
        }

        public void DoResourcesSellAllExceptMetals() {
            if (IsLoggedIn && _local.StarPort != null) { _net.Send(new Request(Protocol.SellAll, true)); }
        }

        public void DoItemBuy(StarPort starPort, EquipmentItem item, CurrencyType currency) {
            if (IsLoggedIn && starPort != null && starPort == _local.StarPort && item != null && starPort.Inventory.Contains(item)) {
                _net.Send(new Request(Protocol.BuyItem, starPort.ID, currency, item.Code));
            }
        }

        public void DoBuyShip(ShipClass shipClass, CurrencyType currency) {
            if (CanBuyShip(shipClass, currency)) { _net.Send(new Request(Protocol.BuyShip, shipClass, currency)); }
        }

        public void DoSwapShips(ShipClass shipClass) {
            // A swap to the class already flown is not sent.
            if (IsLoggedIn && _ships[shipClass] && shipClass != _myShip.Class) { _net.Send(new Request(Protocol.SwapShip, shipClass)); }
        }

        public void DoDevelopment(PlayerCombatEntity target, ResourceType resource) {
            // The whole held amount of the chosen resource is offered. The array is indexed by the
            // enum value, so ResourceType values 0 to 4 must be Organics, Gas, Metals,
            // Radioactives and DarkMatter in that order.
            var held = _myShip == null ? 0 : new[] { _myShip.Organics, _myShip.Gas, _myShip.Metals, _myShip.Radioactives, _myShip.DarkMatter }[(int)resource];
            if (IsDevelopable(target) && held > 0) { _net.Send(new Request(Protocol.Develop, target.ID, resource, held)); }
        }

        public void DoDevelopment(PlayerCombatEntity target, int blackDollars) {
            // Never offers more than the bank holds: 100 with 80 in the bank sends nothing.
            if (IsDevelopable(target) && blackDollars > 0 && blackDollars <= _bank.BlackDollars) {
                _net.Send(new Request(Protocol.Develop, target.ID, CurrencyType.BlackDollars, blackDollars));
            }
        }

        public void DoResearch(TechnologyType tech) {
            var garrison = _local.Garrison;
            // A tech is researched only if the garrison lacks it and the garrison's used points
            // are below its level.
            if (IsLoggedIn && garrison != null && !garrison.Tech[tech] && garrison.Tech.PointsUsed < garrison.Level) {
                _net.Send(new Request(Protocol.Research, tech));
            }
        }

        public void DoItemToGarrison(EquipmentItem item) {
            // The item must pass InInventory and must not be the item equipped in its slot.
            if (_local.Garrison != null && InInventory(item) && _myShip.GetEquippedItem(item.Type) != item) { _net.Send(new Request(Protocol.ToGarrison, item.Code)); }
        }

        public void DoItemFromGarrison(EquipmentItem item) {
            if (IsLoggedIn && item != null && _local.Garrison != null && _local.Garrison.Inventory.Contains(item)) { _net.Send(new Request(Protocol.FromGarrison, item.Code)); }
        }

        private void SendResources(string name, int organics, int gas, int metals, int radioactives, int darkMatter) {
            if (IsLoggedIn && _local.StarPort != null && organics + gas + metals + radioactives + darkMatter > 0) {
                _net.Send(new Request(name, organics, gas, metals, radioactives, darkMatter));
            }
        }

        private bool IsDevelopable(PlayerCombatEntity target) {
            // Development applies only to the planet or garrison in the own sector.
            return IsLoggedIn && target != null && (target == _local.Planet || target == _local.Garrison);
        }

        private void ApplyStarPort(Command c) {
            var port = _local.Get(c.GetInt(0)) as StarPort;
            if (port != null) {
                port.SetInventory(GetItems(c, 1));
            }
        }

        private void ApplyPlanet(Command c) {
            var planet = _local.Get(c.GetInt(0)) as Planet;
            if (planet != null) {
                planet.SetProgress(c.GetFloat(1));
            }
        }

        private void ApplyGarrison(Command c) {
            var garrison = _local.Get(c.GetInt(0)) as Garrison;
            if (garrison != null) {
                // Field 3 is a comma-separated tech list with empty entries dropped, so "A,,B"
                // gives two names. An unknown name throws FormatException when the list is built,
                // and Apply logs it.
                var techs = c.GetString(3).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseEnum<TechnologyType>);
                garrison.SetDetails(c.GetInt(1), c.GetFloat(2), techs.ToList(), GetItems(c, 4));
            }
        }

        private void ApplyShips(Command c) {
            _rewardPoints = c.GetInt(0);
            _combatPoints = c.GetInt(1);
            // Every field after the two point totals names an owned ship class.
            _ships.Set(c.Args.Skip(2).Select(ParseEnum<ShipClass>).ToList());
        }

        /// <summary>
        /// TRADE: the other side's terms open the trade window. A trade the other side proposed (it is A)
        /// is cancelled without showing it when the social settings reject trades.
        /// </summary>
        private void ApplyTrade(Command c) {
            var trade = new TradeEventArgs(this) { IsFinal = c.GetBool(0) };
            // Each offer takes four fields: player ID, credits, black dollars, item code. Side A
            // starts at field 1 and side B at field 5.
            SetOffer(trade.A, c, 1);
            SetOffer(trade.B, c, 5);
            // _mySettings is null before login, so trades arriving then are always shown.
            if (_mySettings != null && _mySettings.Social.RejectTrades && trade.A.Player != _myPlayer) {
                Log.I(this, "ApplyTrade", "Declined a trade from " + trade.A.Player.Name);
                trade.Cancel();
                return;
            }
            _ui.Show(trade);
        }

        private void SetOffer(TradeComponent offer, Command c, int i) {
            offer.Player = _players.GetOrAdd(c.GetInt(i));
            offer.Credits = c.GetInt(i + 1);
            offer.BlackDollars = c.GetInt(i + 2);
            // An empty item field means the offer has no item.
            offer.Item = c.GetString(i + 3).Length == 0 ? null : EquipmentItem.Parse(c.GetString(i + 3));
        }
    }
}
