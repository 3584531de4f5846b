using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The bank's money and what was bought with BlackDollars, as the server sends them.
    /// </summary>
    public partial class GameState {
        private readonly ClientBank _bank = new ClientBank();
        private ClientBuyables _buyables;

        public ClientBank Bank {
            get { return _bank; }
        }

        /// <summary>
        /// Null until the server first sends them (after login).
        /// </summary>
        public ClientBuyables Buyables {
            get { return _buyables; }
        }

        /// <summary>
        /// Credits gained after the first BANK are a game event.
        /// </summary>
        private void ApplyBank(Command c) {
            var credits = _bank.Credits;
            _bank.Credits = c.GetInt(0);
            _bank.BlackDollars = c.GetInt(1);
            _bank.ItemCount = c.GetInt(2);
            _bank.SetItems(GetItems(c, 3));
            _bank.LastChangeFlagID++;
            if (_bank.LastChangeFlagID > 1) {
                ShowGain(credits, _bank.Credits, "credits");
            }
            if (_myShip != null) {
                _ui.Show(new InventoryChangedEventArgs(this, _myShip));
            }
        }

        private void ApplyBuyables(Command c) {
            var buyables = _buyables ?? (_buyables = new ClientBuyables(this));
            buyables.HyperDrive = c.GetInt(0);
            buyables.SuperCharge = c.GetInt(1);
            buyables.Tactics = c.GetInt(2);
            buyables.MindSurge = c.GetInt(3);
            buyables.Accelerate = c.GetInt(4);
            buyables.SuspendHyperDrive = c.GetBool(5);
            buyables.SuspendSuperCharge = c.GetBool(6);
            buyables.SuspendTactics = c.GetBool(7);
            buyables.SuspendMindSurge = c.GetBool(8);
            buyables.BankCap = c.GetInt(9);
            buyables.InventoryCap = c.GetInt(10);
            buyables.LastChangeFlagID++;
        }
    }
}
