namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Ship classes. The numbers name the ship sprites and profile images (prefix + number); Command
    /// and Invalid are no ship.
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
        CentaurAccelerator,
        Balanced,
        VelocesNovA,
        HematiteBattlecruiser,
        DurangoFrigate,
        TopazCruiser,
        UnitySuperCarrier,
        OnyxFang,
        GarnetBattleRipper,
        RhodoniteVoidJumper,
        ItaniteOmniShip,
        Max,
        Command = sbyte.MaxValue,
        Invalid = sbyte.MinValue
    }
}
