using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    public partial interface IGameState {
        /// <summary>
        /// Time until a bought jump is made.
        /// </summary>
        Cooldown EarthJumpTime { get; }

        string CourseStatusHeader { get; }

        string CourseStatus { get; }

        string HarvestStatus { get; }

        /// <summary>
        /// The asteroid the own ship harvests, null for none; its next load comes when HarvestCooldown ends.
        /// </summary>
        Asteroid MyHarvestTarget { get; }

        Cooldown HarvestCooldown { get; }

        /// <summary>
        /// Shows the text in a popup the player can close.
        /// </summary>
        void ShowAlert(string text);
    }
}
