/*
 * Money floating in space, kept as a CargoResource; IsBlackDollars is true only when the
 * BlackDollars amount from SetMoney is above zero.
 */
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Floating money: credits or BlackDollars.
    /// </summary>
    public class CargoMoney : CargoResource {
        public CargoMoney(IGameState state, int id) : base(state, id) {
        }

        public bool IsBlackDollars {
            get { return BlackDollars > 0; }
        }
    }
}
