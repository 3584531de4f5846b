/*
 * An NGUI input field for chat that can be focused from code, optionally prefilled with a
 * recipient. It takes focus when Enter is pressed while it is not selected. Selecting it sets a
 * flag that LateUpdate consumes once to put the cursor after the last character of the label text,
 * with no selection range.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI
{
    public class UIChatInput : UIInput
    {
        bool _setCursorToEnd;

        public void BeginMessageTo()
        {
            isSelected = true;
        }

        public void BeginMessageTo(string to)
        {
            // Turning off select-all keeps the prefilled text from being highlighted, so typing
            // adds to it instead of replacing it.
            selectAllTextOnFocus = false;
            isSelected = true;
            value = to;
        }

        protected override void OnPress(bool isPressed)
        {
            base.OnPress(isPressed);
        }

        protected override void OnSelect(bool s)
        {
            base.OnSelect(s);
            _setCursorToEnd = true;
        }

        protected override void Update()
        {
            base.Update();

            if (!isSelected)
            {
                // Player can start typing even without a selection
                bool beginInput = Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) ||
                                  (Input.anyKeyDown && Input.inputString == System.Environment.NewLine);
                if (beginInput)
                {
                    isSelected = true;
                    // Calling OnPress(true) runs the base press handling as if the field had been
                    // tapped.
                    OnPress(true);
                }
            }
        }

        void LateUpdate()
        {
            if (_setCursorToEnd)
            {
                _setCursorToEnd = false;
                selectionEnd = label.text.Length;
                // The start is set to the end just assigned, which leaves the selection empty.
                selectionStart = mSelectionEnd;
                cursorPosition = label.text.Length;
                _setCursorToEnd = false;
            }
        }

        public void OnChange()
        {
        }
    }
}
