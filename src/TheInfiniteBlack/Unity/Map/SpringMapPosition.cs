using UnityEngine;

namespace TheInfiniteBlack.Unity.Map {
    /// <summary>
    /// Springs its transform towards target each frame and switches itself off on arrival. It
    /// snaps onto the target once the remaining squared distance falls below snapThresholdFactor
    /// times the squared distance it started from, e.g. a factor of 0.0001 snaps at 1% of the
    /// way left.
    /// </summary>
    public class SpringMapPosition : MonoBehaviour {
        public Vector3 target = Vector3.zero;
        public float strength = 10f;
        public bool worldSpace = false;
        public bool ignoreTimeScale = false;
        public float snapThresholdFactor = 0.00001f;

        private Vector3 _startTarget;
        private float _snapSqrDistance;

        private Vector3 position {
            get { return worldSpace ? transform.position : transform.localPosition; }
            set {
                if (worldSpace) {
                    transform.position = value;
                }
                else {
                    transform.localPosition = value;
                }
            }
        }

        private void OnEnable() {
            BeginMove();
        }

        private void Update() {
            // A target moved while springing restarts the measure the snap threshold comes from.
            if (target != _startTarget) {
                BeginMove();
            }

            var delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
            var next = NGUIMath.SpringLerp(position, target, strength, delta);

            if (SqrDistance(next, target) <= _snapSqrDistance) {
                position = target;
                enabled = false;
                return;
            }

            position = next;
        }

        private void BeginMove() {
            _startTarget = target;
            _snapSqrDistance = SqrDistance(position, target) * snapThresholdFactor;
        }

        private static float SqrDistance(Vector3 a, Vector3 b) {
            var d = a - b;
            return (d.x * d.x) + (d.y * d.y) + (d.z * d.z);
        }
    }
}
