/*
 * Two-way map between layer names and indices. Each name gets the next index in push order, so the
 * first pushed name is 0. Looking up an unknown name, or an index at or past Count, throws.
 */
using System.Collections.Generic;

namespace TheInfiniteBlack.Unity.Map {
    public class LayerLookup {
        private readonly Dictionary<string, int> _layerDictionary = new Dictionary<string, int>(50);
        private readonly List<string> _orderedLayerList = new List<string>(50);

        private int _count;

        public LayerLookup() {

        }

        public int Count {
            get { return _count; }
        }

        public int this[string layerName] {
            get {
                return _layerDictionary[layerName];
            }
        }

        public string this[int layerIdx] {
            get {
                return _orderedLayerList[layerIdx];
            }
        }

        public void PushLayer(string layerName) {
            // A duplicate name makes Dictionary.Add throw before the list or the count change, so
            // all three stay in step.
            _layerDictionary.Add(layerName, _count);
            _orderedLayerList.Add(layerName);
            _count++;
        }
    }
}
