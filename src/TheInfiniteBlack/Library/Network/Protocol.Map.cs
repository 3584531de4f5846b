namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// The map, moves and jumps.
    /// <code>
    /// Client -> server
    ///   MOVE     x y rift                     move to a neighbour sector in the same space; refused (COOLDOWN Move
    ///                                         with the time left) while the move cooldown runs or when not a neighbour
    ///   PURCHASE jump                         buy a jump with BlackDollars (PurchaseItem name): EarthJump, RiftJump (between
    ///                                         normal and rift space, same x y), CorpJump (to the own corporation's
    ///                                         garrison); a jump is charged at once and made when its COOLDOWN EarthJump
    ///                                         ends; without the funds (or with a jump under way) a POPUP refuses it
    ///
    /// Server -> client
    ///   SECTOR   x y rift class status statusSeconds asteroid starport corpName allianceName allianceHome
    ///                                         what a sector is (SectorClass, SectorStatus, AsteroidClass names;
    ///                                         statusSeconds = seconds until the status ends, 0 = no timer; the owner's
    ///                                         corporation and its alliance, "" none; allianceHome = the sector is the
    ///                                         alliance's home); sent for the own sector and its
    ///                                         neighbours before each LOCATION, and to those near when a fight starts or
    ///                                         ends in it (status Engagement)
    ///   COOLDOWN name ms                      also Move (next move) and EarthJump (until the jump is made)
    ///   HARVEST  asteroidId resource load ms  the own ship harvests the asteroid (-1: it stopped): a load of this many
    ///                                         units of the resource (ResourceType name) comes in ms; sent when it starts,
    ///                                         after each load and when it stops (a move, a full hold, no harvester)
    /// </code>
    /// After a move or jump the server sends the new location, the PLAYER lines of the players in the new
    /// sector, and a PLAYER line of the mover to the players of the old and the new sector. A PLAYER line
    /// with online 0 takes the player off the map.
    /// </summary>
    public static partial class Protocol {
        public const string Sector = "SECTOR";
        public const string Harvest = "HARVEST";

        /// <summary>
        /// COOLDOWN names.
        /// </summary>
        public const string MoveCooldown = "Move";
        public const string EarthJumpCooldown = "EarthJump";
    }
}
