/*
 * A closed catalogue: the private constructor means only the static fields below exist, each
 * created once, so items can be compared by reference. Name, Description and Cost never change
 * after construction.
 */
namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Something bought with BlackDollars: its name (GameState.DoPurchase sends it to the server),
    /// what it does, and its cost in BlackDollars.
    /// </summary>
    public sealed class PurchaseItem {
        /// <summary>
        /// Repair and the Earth and corporation jumps cost 5; RiftJump costs 10.
        /// </summary>
        public static readonly PurchaseItem FullRepair = new PurchaseItem("FullRepair", "Repairs your ship fully.", 5);
        public static readonly PurchaseItem EarthJump = new PurchaseItem("EarthJump", "Jumps your ship to Earth.", 5);
        public static readonly PurchaseItem CorpJump = new PurchaseItem("CorpJump", "Jumps your ship to your corporation's garrison.", 5);
        public static readonly PurchaseItem RiftJump = new PurchaseItem("RiftJump", "Jumps your ship between normal and rift space.", 10);
        /// <summary>
        /// The personal boosts HyperDrive through Accelerate, and CreditExchange, cost 10 each.
        /// </summary>
        public static readonly PurchaseItem HyperDrive = new PurchaseItem("HyperDrive", "Halves your move cooldown.", 10);
        public static readonly PurchaseItem SuperCharge = new PurchaseItem("SuperCharge", "Raises your damage.", 10);
        public static readonly PurchaseItem Tactics = new PurchaseItem("Tactics", "Raises your critical hit chance.", 10);
        public static readonly PurchaseItem MindSurge = new PurchaseItem("MindSurge", "Raises the experience you earn.", 10);
        public static readonly PurchaseItem Accelerate = new PurchaseItem("Accelerate", "Speeds up your research.", 10);
        public static readonly PurchaseItem CreditExchange = new PurchaseItem("CreditExchange", "Exchanges BlackDollars for 100,000 credits.", 10);
        /// <summary>
        /// Each capacity raise costs 20.
        /// </summary>
        public static readonly PurchaseItem RaiseBankCap = new PurchaseItem("RaiseBankCap", "Adds 10 bank slots.", 20);
        public static readonly PurchaseItem RaiseInventoryCap = new PurchaseItem("RaiseInventoryCap", "Adds 5 inventory slots.", 20);
        /// <summary>
        /// Sector deployments cost 5 each.
        /// </summary>
        public static readonly PurchaseItem Fighter = new PurchaseItem("Fighter", "Deploys a fighter in your sector.", 5);
        public static readonly PurchaseItem RepairDrone = new PurchaseItem("RepairDrone", "Deploys a repair drone in your sector.", 5);
        public static readonly PurchaseItem Mines = new PurchaseItem("Mines", "Lays mines in your sector.", 5);
        /// <summary>
        /// Summon costs double with each tier: 20, 40, 80.
        /// </summary>
        public static readonly PurchaseItem WyrdInvader = new PurchaseItem("WyrdInvader", "Summons a Wyrd Invader.", 20);
        public static readonly PurchaseItem WyrdAssassin = new PurchaseItem("WyrdAssassin", "Summons a Wyrd Assassin.", 40);
        public static readonly PurchaseItem WyrdReaper = new PurchaseItem("WyrdReaper", "Summons a Wyrd Reaper.", 80);
        /// <summary>
        /// Each alliance-wide version of a personal boost costs 50, five times the 10 of the single
        /// boost.
        /// </summary>
        public static readonly PurchaseItem AllianceHyperDrive = new PurchaseItem("AllianceHyperDrive", "HyperDrive for every online member of your alliance.", 50);
        public static readonly PurchaseItem AllianceSuperCharge = new PurchaseItem("AllianceSuperCharge", "SuperCharge for every online member of your alliance.", 50);
        public static readonly PurchaseItem AllianceTactics = new PurchaseItem("AllianceTactics", "Tactics for every online member of your alliance.", 50);
        public static readonly PurchaseItem AllianceMindSurge = new PurchaseItem("AllianceMindSurge", "MindSurge for every online member of your alliance.", 50);
        public static readonly PurchaseItem AllianceAccelerate = new PurchaseItem("AllianceAccelerate", "Accelerate for every online member of your alliance.", 50);

        /// <summary>
        /// Every instance above passes a name equal to its own field name.
        /// </summary>
        private PurchaseItem(string name, string description, int cost) {
            Name = name;
            Description = description;
            Cost = cost;
        }

        /// <summary>
        /// The identifier string, distinct for every instance above.
        /// </summary>
        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The price in BlackDollars.
        /// </summary>
        public int Cost { get; private set; }
    }
}
