/*
 * Lists the entity kinds, stored in a signed byte. Members take values from zero in order, so Ship
 * is 0 and NpcPlayer is 15.
 */
namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// The kind of an entity.
    /// </summary>
    public enum EntityType : sbyte {
        Ship,
        StarPort,
        Npc,
        Asteroid,
        Planet,
        Garrison,
        DefensePlatform,
        Fighter,
        Intradictor,
        Mine,
        Repairdrone,
        CargoEntity,
        CopperCargoCrate,
        GoldCargoCrate,
        CapturePoint,
        NpcPlayer
    }
}
