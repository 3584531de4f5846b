namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Ship classes. The numbers of 0..18 name the ship sprites (prefix + number).
    /// </summary>
    public enum ShipClass : sbyte {
        AXON = 0,
        NEBULA,
        VEIL,
        INDEPENDENCE,
        QUBIT,
        HAULER,
        INTERCEPTOR,
        CARRIER,
        RECON,
        CUTTER,
        LIBERTY,
        ZEALOT,
        RAZOR,
        INSIGHT,
        PINNACLE,
        APEX,
        SOVEREIGNTY,
        NEMESIS,
        TYRANT,
        None,
        RCCHEATER,
        CentaurAccelerator
    }
}
