namespace Spellbook.Unity.SBUI {
    /// <summary>
    /// A button used as a tab, such as one private chat channel's tab in a row of them. Its
    /// selection and its row (group) are held by a UIToggle on the same object.
    /// </summary>
    public class SBUITab : SBUIButton {
        public bool isSelected {
            get { return toggle.value; }
            set { toggle.value = value; }
        }

        public int toggleGroup {
            get { return toggle.group; }
            set { toggle.group = value; }
        }

        private UIToggle toggle {
            get { return GetComponent<UIToggle>() ?? gameObject.AddComponent<UIToggle>(); }
        }

        /// <summary>
        /// Turns the tab off (a pooled tab is used again).
        /// </summary>
        public void ResetToggle() {
            toggle.value = false;
        }

        /// <summary>
        /// A tap selects a tab that has a toggle before its click handlers run, which see that
        /// toggle as UIToggle.current.
        /// </summary>
        protected override void DoClick() {
            var t = GetComponent<UIToggle>();
            var previous = UIToggle.current;
            if (t != null) {
                t.value = true;
                UIToggle.current = t;
            }
            base.DoClick();
            UIToggle.current = previous;
        }
    }
}
