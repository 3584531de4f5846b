namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// The entities of the own sector, combat and repairs. Fields as in <see cref="Protocol"/>;
    /// entity ids are ints, -1 for none.
    /// <code>
    /// Client -> server
    ///   ATTACK   entityId                      attack the entity in the own sector (-1 stops); the server attacks each
    ///                                          time the attack cooldown ends until the target dies or leaves
    ///   FOLLOW   entityId                      follow the ship (-1 stops): when it moves, the own ship moves with it
    ///   REPAIR   entityId                      metal repair of the ship (1 metal per 2 hull)
    ///   REPAIRWITH starPortId                  repair at the starport of the own sector (1 credit per hull)
    ///   RJETTISON organics gas metals radioactives darkMatter   drop own resources into the sector as cargo
    ///   RTRANSFER entityId organics gas metals radioactives darkMatter   give own resources to a ship in the sector (within its free cargo space)
    ///   PURCHASE FullRepair                    full repair of the own ship for BlackDollars, with the repair cooldown
    ///
    /// Server -> client
    ///   ENTITIES                               the own sector's entities follow (ENTER each); forget the others
    ///   ENTER    entityId entityType relation title subTitle hull maxHull kind amount playerId
    ///                                          an entity is in the own sector (entityType = EntityType, relation =
    ///                                          RelationType, kind = ShipClass / NpcClass / AsteroidClass / PlanetClass /
    ///                                          ResourceType / Credits / BlackDollars by type or "", amount = level or count)
    ///   SHIPDATA entityId xp pvp usedEP metals organics gas radioactives darkMatter   a ship's details and cargo
    ///   EXIT     entityId exitType             an entity left the own sector (exitType = EntityExitType)
    ///   HULL     entityId hull maxHull         an entity's hull changed
    ///   COMBAT   attackerId targetId attackType amount   one attack (attackType = AttackEventType)
    ///   TARGET   attackTargetId followTargetId the own attack and follow targets as the server keeps them
    ///   COOLDOWN name milliseconds             a cooldown started (name = Attack or Repair)
    /// </code>
    /// </summary>
    public static partial class Protocol {
        public const string Attack = "ATTACK";
        public const string Follow = "FOLLOW";
        public const string JettisonResources = "RJETTISON";
        public const string TransferResources = "RTRANSFER";

        public const string Entities = "ENTITIES";
        public const string Enter = "ENTER";
        public const string ShipData = "SHIPDATA";
        public const string Exit = "EXIT";
        public const string Hull = "HULL";
        public const string Combat = "COMBAT";
        public const string Target = "TARGET";
        public const string CooldownStart = "COOLDOWN";
    }
}
