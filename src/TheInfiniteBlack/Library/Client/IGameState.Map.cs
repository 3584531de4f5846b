using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    public partial interface IGameState {
        ClientBank Bank { get; }

        /// <summary>
        /// The entity the own ship follows, or null.
        /// </summary>
        Entity MyFollowTarget { get; }

        /// <summary>
        /// Time until the next move.
        /// </summary>
        Cooldown MoveCooldown { get; }

        /// <summary>
        /// Time until a bought jump is made.
        /// </summary>
        Cooldown EarthJumpTime { get; }

        string AttackStatusHeader { get; }

        string AttackStatus { get; }

        string FollowStatusHeader { get; }

        string FollowStatus { get; }

        string CourseStatusHeader { get; }

        string CourseStatus { get; }

        string HarvestStatus { get; }

        /// <summary>
        /// Shows the text in a popup the player can close.
        /// </summary>
        void ShowAlert(string text);
    }
}
