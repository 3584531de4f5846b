/*
 * A combat entity whose Type is always Npc and which carries an NpcClass and an NpcLevel. Both
 * start at their enum defaults and are always replaced together through SetClass, so they cannot
 * be updated separately.
 */
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A non-player unit (pirates and other invaders), titled by its class.
    /// </summary>
    public class Npc : CombatEntity {
        private NpcClass _class;
        private NpcLevel _level;

        public Npc(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Npc; }
        }

        public NpcClass Class {
            get { return _class; }
        }

        public NpcLevel Level {
            get { return _level; }
        }

        internal void SetClass(NpcClass npcClass, NpcLevel level) {
            _class = npcClass;
            _level = level;
        }
    }
}
