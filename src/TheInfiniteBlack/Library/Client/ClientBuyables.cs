using TheInfiniteBlack.Library.Network;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What the player bought with BlackDollars: boost charges and whether each toggleable boost is
    /// suspended, and the bank and inventory capacities. A toggle asks the server, whose answer
    /// updates the values and moves the change flag.
    /// </summary>
    public class ClientBuyables {
        private readonly IGameState _state;

        public ClientBuyables(IGameState state) {
            _state = state;
        }

        public int HyperDrive { get; internal set; }

        public int SuperCharge { get; internal set; }

        public int Tactics { get; internal set; }

        public int MindSurge { get; internal set; }

        public int Accelerate { get; internal set; }

        public bool SuspendHyperDrive { get; internal set; }

        public bool SuspendSuperCharge { get; internal set; }

        public bool SuspendTactics { get; internal set; }

        public bool SuspendMindSurge { get; internal set; }

        public int BankCap { get; internal set; }

        public int InventoryCap { get; internal set; }

        public int LastChangeFlagID { get; internal set; }

        public void ToggleHyperDrive() {
            Toggle(PurchaseItem.HyperDrive);
        }

        public void ToggleSuperCharge() {
            Toggle(PurchaseItem.SuperCharge);
        }

        public void ToggleTactics() {
            Toggle(PurchaseItem.Tactics);
        }

        public void ToggleMindSurge() {
            Toggle(PurchaseItem.MindSurge);
        }

        private void Toggle(PurchaseItem boost) {
            if (_state.IsLoggedIn) {
                _state.Net.Send(new Request(Protocol.Suspend, boost.Name));
            }
        }
    }
}
