/*
 * Scale control for the user interface. It saves its multiplier into the account's system settings
 * and applies the resulting scale to every transform registered through Add. The registry and the
 * last applied scale are static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI {
    public class UserInterfaceScaler : AdjustableScale {
        private static readonly List<Transform> _roots = new List<Transform>(10);

        public static void Add(Transform trans) {
            // Duplicates are ignored, so each transform is scaled once per update.
            if (!_roots.Contains(trans)) {
                _roots.Add(trans);
            }
        }

        public static void Remove(Transform trans) {
            _roots.Remove(trans);
        }

        public override float initialValue => TibProxy.accountManager.systemSettings.UiScale;

        public static Vector3 value { get; private set; }

        public override void UpdateScale(float scaleMultiplier) {
            TibProxy.accountManager.systemSettings.UiScale = scaleMultiplier;

            // With the inverse flag, a multiplier of 2 gives 0.5 × defaultScale; without it, 2 ×
            // defaultScale.
            var scale = (useMultiplierInverse) ? (1.0f/scaleMultiplier) : scaleMultiplier;
            value = scale * defaultScale;

            for (var i = 0; i < _roots.Count; i++) {
                _roots[i].localScale = value;
            }
        }

        protected override void OnDialogClose() {
            if (TibProxy.accountManager != null) {
                // Settings changed while the dialog was open are saved here, when it closes.
                TibProxy.accountManager.SaveAll();
            }
        }
    }
}
