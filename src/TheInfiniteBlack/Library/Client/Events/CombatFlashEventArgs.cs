using System;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The own ship was hit (or repaired): the screen flashes in the attack type's colour.
    /// </summary>
    public class CombatFlashEventArgs : EventArgs {
        public CombatFlashEventArgs(IGameState state, AttackEventType attackType) {
            AttackType = attackType;
        }

        public AttackEventType AttackType { get; private set; }
    }
}
