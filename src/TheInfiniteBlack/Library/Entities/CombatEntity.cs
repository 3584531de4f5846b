using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// An entity with a hull: it can be attacked and repaired. A tap attacks or repairs it as the
    /// TapToAttack and TapToRepair settings say (repair for the own side, attack for the others).
    /// </summary>
    public abstract class CombatEntity : Entity {
        private int _hull;
        private int _maxHull;

        protected CombatEntity(IGameState state, int id) : base(state, id) {
        }

        public int Hull {
            get { return _hull; }
        }

        public int MaxHull {
            get { return _maxHull; }
        }

        public override void OnClick() {
            var settings = State.MySettings;
            var ownSide = Relation == RelationType.Self || Relation == RelationType.Friend;
            if (settings != null && ownSide && settings.EntityList.TapToRepair && this is PlayerCombatEntity) {
                State.DoRepair((PlayerCombatEntity)this);
            }
            else if (settings != null && !ownSide && settings.EntityList.TapToAttack) {
                State.DoAttack(this);
            }
            else {
                base.OnClick();
            }
        }

        internal void SetHull(int hull, int maxHull) {
            _hull = hull;
            _maxHull = maxHull;
            Changed();
        }
    }
}
