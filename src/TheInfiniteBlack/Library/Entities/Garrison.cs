using System.Collections.Generic;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A corporation's garrison, which holds its sector. Its level is its number of research
    /// points; donations raise its progress to the next level.
    /// </summary>
    public class Garrison : PlayerCombatEntity {
        private readonly GarrisonTech _tech = new GarrisonTech();
        private List<EquipmentItem> _inventory = new List<EquipmentItem>();

        public Garrison(IGameState state, int id) : base(state, id) {
        }

        public int Level { get; private set; }

        public float Progress { get; private set; }

        public GarrisonTech Tech {
            get { return _tech; }
        }

        /// <summary>
        /// The garrison's item bank.
        /// </summary>
        public List<EquipmentItem> Inventory {
            get { return _inventory; }
        }

        internal void SetDetails(int level, float progress, IEnumerable<TechnologyType> researched, List<EquipmentItem> inventory) {
            Level = level;
            Progress = progress;
            _tech.Set(researched);
            _inventory = inventory;
            Changed();
        }

        public override EntityType Type {
            get { return EntityType.Garrison; }
        }
    }
}
