/*
 * Tracks which layers a sector shows, using two buffers. Callers mark layers with PushLayer.
 * CommitState then compares the marked set with the committed one, keeps the new set and clears
 * the marks, and bumps lastChangedId when anything differs. GetLayerStack and layerCount describe
 * the committed set.
 */
namespace TheInfiniteBlack.Unity.Map {
    public class SectorLayerState : IMapNodeLayerState {
        private readonly bool[] _curState;
        private readonly bool[] _prevState;

        private readonly LayerLookup _layerLookup;

        public SectorLayerState(LayerLookup lookup) {
            lastChangedId = int.MinValue;

            _layerLookup = lookup;
            _curState = new bool[lookup.Count];
            _prevState = new bool[lookup.Count];

            // ResetState ends with SetDirty, so a new instance starts with lastChangedId at
            // int.MinValue + 1.
            ResetState();
        }

        public int lastChangedId {
            get;
            private set;
        }

        public int layerCount {
            get;
            private set;
        }

        public void PushLayer(string layerName) {
            // An unknown name throws KeyNotFoundException; pushing a name twice has the same
            // effect as pushing it once.
            _curState[_layerLookup[layerName]] = true;
        }

        public string[] GetLayerStack() {
            var layerStack = new string[layerCount];
            var stackIdx = 0;

            for(int layerIdx = 0; layerIdx < _prevState.Length; layerIdx++) {
                if(_prevState[layerIdx]) {
                    // layerCount was counted from the same committed values, so the array fills
                    // exactly. With layers a, b, c and only b and c committed, the result is b, c.
                    layerStack[stackIdx] = _layerLookup[layerIdx];
                    stackIdx++;
                }
            }

            return layerStack;
        }

        public bool CommitState() {
            var isDirty = false;
            layerCount = 0;

            for(var layerIdx = 0; layerIdx < _layerLookup.Count; layerIdx++) {
                if(_curState[layerIdx]) {
                    layerCount++;
                }

                if(_curState[layerIdx] != _prevState[layerIdx]) {
                    isDirty = true;
                    _prevState[layerIdx] = _curState[layerIdx];
                }

                // Marks are cleared at every commit, so a layer that is not pushed again before
                // the next commit drops out of the stack.
                _curState[layerIdx] = false;
            }

            // we are guaranteed that the array is always cleared, so this is valid
            if(isDirty) {
                SetDirty();
            }

            return isDirty;
        }

        public void SetDirty() {
            lastChangedId++;
        }

        public void ResetState() {
            lastChangedId = int.MinValue;
            layerCount = 0;

            for(var layerIdx = 0; layerIdx < _layerLookup.Count; layerIdx++) {
                _curState[layerIdx] = false;
                _prevState[layerIdx] = false;
            }

            SetDirty();
        }
    }
}
