namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// The store's messages.
    /// <code>
    /// Client -> server
    ///   PURCHASE itemName                                      buy a PurchaseItem with BlackDollars; without the funds
    ///                                                          (or, for alliance items, an alliance) the server answers a POPUP
    ///   SUSPEND  itemName                                      suspend or resume a boost (HyperDrive, SuperCharge, Tactics, MindSurge)
    ///
    /// Server -> client (after login and after each purchase or suspend)
    ///   BANK     credits blackDollars itemCount item...        the bank, and the banked items (see the item messages)
    ///   BUYABLES hyperDrive superCharge tactics mindSurge accelerate
    ///            suspendHyperDrive suspendSuperCharge suspendTactics suspendMindSurge bankCap inventoryCap
    /// </code>
    /// </summary>
    public static partial class Protocol {
        public const string Suspend = "SUSPEND";
        public const string Bank = "BANK";
        public const string Buyables = "BUYABLES";
    }
}
