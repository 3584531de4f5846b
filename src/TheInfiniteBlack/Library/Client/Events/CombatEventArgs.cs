using System.Globalization;
using System.Text;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// One attack (or repair) in the own sector: the attacker, the target, what it did and the
    /// amount. Views show it by the kind of attack for the attacker's side and by both units.
    /// </summary>
    public class CombatEventArgs : GameEventArgs {
        public CombatEventArgs(IGameState state, Entity attacker, Entity target, AttackEventType attackType, int amount) : base(state) {
            Attacker = attacker;
            Target = target;
            AttackType = attackType;
            Amount = amount;
        }

        /// <summary>
        /// Null when the client does not know the entity.
        /// </summary>
        public Entity Attacker { get; private set; }

        public Entity Target { get; private set; }

        public AttackEventType AttackType { get; private set; }

        public int Amount { get; private set; }

        public override GameEventType EventType {
            get { return GameEventType.Combat; }
        }

        /// <summary>
        /// E.g. "pilot Hit Pirate Scout for 10"; an unknown entity reads "Someone".
        /// </summary>
        public override void AppendText(StringBuilder sb) {
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} {2} for {3}",
                Attacker == null ? "Someone" : Attacker.Title, AttackType, Target == null ? "someone" : Target.Title, Amount);
        }

        public override bool IsVisible(GameEventsFilter filter) {
            return filter != null && filter.Combat.Attacks.Get(AttackType).Shows(Attacker == null ? RelationType.Neutral : Attacker.Relation)
                && filter.Combat.Units.Shows(Attacker) && filter.Combat.Units.Shows(Target);
        }
    }
}
