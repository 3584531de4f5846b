using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// The ship factory's prices and a class's stats. Every factory class is sold for credits and
    /// BlackDollars; from INSIGHT on also for reward points, the last three for combat points.
    /// </summary>
    public static class ShipClassFactory {
        public static bool CanBuy(this ShipClass shipClass, CurrencyType currency) {
            if (shipClass < ShipClass.AXON || shipClass > ShipClass.TYRANT) {
                return false;
            }
            switch (currency) {
                case CurrencyType.RewardPoint:
                    return shipClass >= ShipClass.INSIGHT;
                case CurrencyType.CombatPoint:
                    return shipClass >= ShipClass.SOVEREIGNTY;
                default:
                    return true;
            }
        }

        public static int CreditCost(this ShipClass shipClass) {
            return 250 * ((int)shipClass + 1) * ((int)shipClass + 1);
        }

        public static int BlackDollarCost(this ShipClass shipClass) {
            return 10 * ((int)shipClass + 1);
        }

        public static int RewardPointCost(this ShipClass shipClass) {
            return 100 * ((int)shipClass + 1);
        }

        public static int CombatPointCost(this ShipClass shipClass) {
            return 500 * ((int)shipClass + 1);
        }

        /// <summary>
        /// The price in that currency.
        /// </summary>
        public static int Cost(this ShipClass shipClass, CurrencyType currency) {
            switch (currency) {
                case CurrencyType.BlackDollar:
                    return shipClass.BlackDollarCost();
                case CurrencyType.RewardPoint:
                    return shipClass.RewardPointCost();
                case CurrencyType.CombatPoint:
                    return shipClass.CombatPointCost();
                default:
                    return shipClass.CreditCost();
            }
        }

        /// <summary>
        /// Evasion: light classes (every third from AXON) dodge, heavy ones from CARRIER on less so.
        /// </summary>
        public static int EvasionBonus(this ShipClass shipClass) {
            return (int)shipClass % 3 == 0 ? 5 : shipClass >= ShipClass.CARRIER ? -5 : 0;
        }

        /// <summary>
        /// Milliseconds added to the 8 s move: 100 per class number.
        /// </summary>
        public static float MoveSpeedPenalty(this ShipClass shipClass) {
            return 100f * (int)shipClass;
        }

        /// <summary>
        /// Resources a ship of the class holds: 100, ten more per class number.
        /// </summary>
        public static int ResourceCapacity(this ShipClass shipClass) {
            return shipClass >= ShipClass.AXON && shipClass <= ShipClass.TYRANT ? 100 + 10 * (int)shipClass : 100;
        }
    }
}
