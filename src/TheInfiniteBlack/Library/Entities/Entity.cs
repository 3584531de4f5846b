using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Something in a sector, identified by its entity id. A tap on its card runs OnClick, a long
    /// press OnLongPress; both show its detail unless a kind acts on a tap.
    /// </summary>
    public abstract class Entity {
        private static int _nextChangeFlagID;
        private string _title = string.Empty;
        private string _subTitle = string.Empty;
        private RelationType _relation;

        protected Entity(IGameState state, int id) {
            State = state;
            ID = id;
        }

        public int ID { get; private set; }

        public abstract EntityType Type { get; }

        protected IGameState State { get; private set; }

        public virtual string Title {
            get { return _title; }
        }

        public virtual string SubTitle {
            get { return _subTitle; }
        }

        public virtual RelationType Relation {
            get { return _relation; }
        }

        /// <summary>
        /// Changes on every change the server sends, so views can skip frames without one.
        /// </summary>
        public int LastChangeFlagID { get; private set; }

        public virtual void OnClick() {
            OnLongPress();
        }

        public virtual void OnLongPress() {
            State.ShowEntityDetail(this);
        }

        /// <summary>
        /// Applies the names and relation from the server.
        /// </summary>
        internal void Set(string title, string subTitle, RelationType relation) {
            _title = title;
            _subTitle = subTitle;
            _relation = relation;
            Changed();
        }

        protected internal void Changed() {
            LastChangeFlagID = ++_nextChangeFlagID;
        }
    }
}
