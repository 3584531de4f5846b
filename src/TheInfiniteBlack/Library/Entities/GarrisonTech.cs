using System.Collections.Generic;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// The technologies a garrison has researched; each used one research point.
    /// </summary>
    public class GarrisonTech {
        private readonly HashSet<TechnologyType> _researched = new HashSet<TechnologyType>();

        public bool this[TechnologyType type] {
            get { return _researched.Contains(type); }
        }

        public int PointsUsed {
            get { return _researched.Count; }
        }

        internal void Set(IEnumerable<TechnologyType> researched) {
            _researched.Clear();
            _researched.UnionWith(researched);
        }
    }
}
