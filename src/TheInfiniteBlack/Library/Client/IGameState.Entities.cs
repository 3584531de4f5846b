using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Combat, following and repairs.
    /// </summary>
    public partial interface IGameState {
        CombatEntity MyAttackTarget { get; }

        Entity MyFollowTarget { get; }

        Cooldown AttackCooldown { get; }

        Cooldown MoveCooldown { get; }

        Cooldown RepairCooldown { get; }

        /// <summary>
        /// "Attacking" and the target while there is one; "" otherwise.
        /// </summary>
        string AttackStatusHeader { get; }

        /// <summary>
        /// The last attack on or by the own ship; "" when none.
        /// </summary>
        string AttackStatus { get; }

        string FollowStatusHeader { get; }

        string FollowStatus { get; }

        /// <summary>
        /// Attacks the entity until it dies or leaves; null stops.
        /// </summary>
        void DoAttack(CombatEntity target);

        /// <summary>
        /// Moves with the entity when it moves; null stops.
        /// </summary>
        void DoFollow(Entity target);

        /// <summary>
        /// Drops resources of the own ship into the sector as cargo.
        /// </summary>
        void DoResourcesJettison(int organics, int gas, int metals, int radioactives, int darkMatter);

        /// <summary>
        /// Gives resources of the own ship to another ship in the sector.
        /// </summary>
        void DoResourcesTransfer(Ship target, int organics, int gas, int metals, int radioactives, int darkMatter);

        /// <summary>
        /// Shows the entity's detail (its action overlay or dialog).
        /// </summary>
        void ShowEntityDetail(Entity entity);
    }
}
