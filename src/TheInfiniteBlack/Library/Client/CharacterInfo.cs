using System;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What the client remembers of an account's character on one server, for the login screen.
    /// </summary>
    public class CharacterInfo {
        public CharacterInfo() {
            Name = string.Empty;
            Corporation = string.Empty;
            Ship = ShipClass.None;
            LastActivity = DateTime.MinValue;
        }

        public sbyte ServerID { get; set; }

        public string Name { get; set; }

        public float Level { get; set; }

        public ShipClass Ship { get; set; }

        /// <summary>
        /// Corporation name, empty when none.
        /// </summary>
        public string Corporation { get; set; }

        /// <summary>
        /// Last login; DateTime.MinValue when never.
        /// </summary>
        public DateTime LastActivity { get; set; }
    }
}
