using System.Collections.Generic;
using Spellbook.Unity.SBUI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// Tints groups of sprites under this object. A sprite joins group n through an
    /// SBUISpriteColorGroup with groupId n; members are looked up on every call, so the controller
    /// can be added at runtime and used straight away. A colour given with a duration fades in
    /// from each sprite's current colour over that many real-time seconds.
    /// </summary>
    public class UISpriteColorGroupController : MonoBehaviour {
        private readonly Dictionary<int, Fade> _fades = new Dictionary<int, Fade>();
        private readonly List<int> _finished = new List<int>();

        /// <summary>
        /// A new colour for a group replaces any fade still running for it.
        /// </summary>
        public void SetColor(int group, float duration, Color color) {
            var sprites = GetGroupSprites(group);

            if (duration <= 0f) {
                _fades.Remove(group);
                for (var i = 0; i < sprites.Count; i++) {
                    sprites[i].color = color;
                }
                return;
            }

            var from = new Color[sprites.Count];
            for (var i = 0; i < sprites.Count; i++) {
                from[i] = sprites[i].color;
            }

            _fades[group] = new Fade {
                sprites = sprites,
                from = from,
                to = color,
                startTime = RealTime.time,
                duration = duration
            };
        }

        public void SetColor(int group, Color color) {
            SetColor(group, 0f, color);
        }

        private List<UISprite> GetGroupSprites(int group) {
            var sprites = new List<UISprite>();
            var members = GetComponentsInChildren<SBUISpriteColorGroup>(true);

            for (var i = 0; i < members.Length; i++) {
                if (members[i].groupId != group) {
                    continue;
                }

                var sprite = members[i].sprite;
                if (sprite) {
                    sprites.Add(sprite);
                }
            }

            return sprites;
        }

        private void Update() {
            if (_fades.Count == 0) {
                return;
            }

            foreach (var pair in _fades) {
                var fade = pair.Value;
                var t = Mathf.Clamp((RealTime.time - fade.startTime) / fade.duration, 0f, 1f);

                for (var i = 0; i < fade.sprites.Count; i++) {
                    if (fade.sprites[i]) {
                        fade.sprites[i].color = Lerp(fade.from[i], fade.to, t);
                    }
                }

                if (t >= 1f) {
                    _finished.Add(pair.Key);
                }
            }

            for (var i = 0; i < _finished.Count; i++) {
                _fades.Remove(_finished[i]);
            }
            _finished.Clear();
        }

        private static Color Lerp(Color a, Color b, float t) {
            return new Color(a.r + ((b.r - a.r) * t), a.g + ((b.g - a.g) * t), a.b + ((b.b - a.b) * t), a.a + ((b.a - a.a) * t));
        }

        private class Fade {
            public List<UISprite> sprites;
            public Color[] from;
            public Color to;
            public float startTime;
            public float duration;
        }
    }
}
