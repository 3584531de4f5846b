/*
 * Pairs each garrison technology with its display name, taken from the enum itself, and with a
 * description looked up by enum value.
 */
namespace TheInfiniteBlack.Library {
    /// <summary>
    /// A garrison's technologies; each costs one research point of the garrison's level.
    /// </summary>
    public enum TechnologyType : sbyte {
        Shielding,
        Weaponry,
        Fortification,
        Repair,
        Harvesting
    }

    public static class TechnologyTypeExtensions {
        /// <summary>
        /// Indexed by the enum's numeric value, so the order must follow the enum: Repair, value 3,
        /// reads the fourth entry.
        /// </summary>
        private static readonly string[] Descriptions = {
            "The garrison's ships take less damage in its sector.",
            "The garrison's ships hit harder in its sector.",
            "The garrison's hull is raised.",
            "The garrison repairs friendly ships in its sector.",
            "Asteroids in the garrison's sector yield more."
        };

        public static string Name(this TechnologyType type) {
            return type.ToString();
        }

        public static string Description(this TechnologyType type) {
            // A value outside 0–4 throws IndexOutOfRangeException.
            return Descriptions[(int)type];
        }
    }
}
