using System;
using UnityEngine;
using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// Represents a dialog that acts as a popup window
    /// </summary>
    public class PopupMessageDialog : DialogBase {
        /// <summary>
        /// The optional TextList component to use for 'chat' style messages
        /// </summary>
        public UITextList textList;

        /// <summary>
        /// The UILabel component to use for the message text
        /// </summary>
        public UILabel messageText;

        /// <summary>
        /// The UIButton to use as the 'close' button
        /// </summary>
        public UIButton closeButton;

        /// <summary>
        /// The GameObject containing the background overlay
        /// </summary>
        public GameObject screenOverlay;

        /// <summary>
        /// Can the dialog be closed by the client
        /// </summary>
        public bool canClose = false;

        /// <summary>
        /// Initialize the dialog's UI data from the specified arguments.
        /// </summary>
        /// <param name="args">The list of arguments to use to update the displayed UI</param>
        protected override bool ProcessArgs(object[] args) {
            // args[0] must be the message string and args[1] the append flag; the casts below
            // throw on other types.
            if (args.Length != 2) {
                throw new ArgumentException("Expected args length is 2");
            }

            // Passing true for the close flag makes popups opened through args closable.
            PopupWindowEventArgs e = new PopupWindowEventArgs(TibProxy.gameState, (string)args[0], true);
            Show_Internal(e, (bool)args[1]);
            // Returning false keeps the base class from showing the dialog in its default way.
            return false; // don't show as default
        }

        /// <summary>
        /// Displays the message using PopupWindowEventArgs
        /// </summary>
        /// <param name="e">The PopupWindowEventArgs whose data will be displayed to the client</param>
        public void Show(PopupWindowEventArgs e) {
            Show_Internal(e, false);
            // The arguments are passed in this order: ShowingDialog, then OnShow, so the overlay
            // and close button follow canClose as set by Show_Internal.
            DialogManager.ShowingDialog(this, false);
            OnShow();
        }

        /// <summary>
        /// Internal method to process args and actually update the UI
        /// </summary>
        /// <param name="e">the event args data to initialize the UI from</param>
        /// <param name="appendMessage">should the message data be appended to the existing message content or replace it</param>
        private void Show_Internal(PopupWindowEventArgs e, bool appendMessage) {
            canClose = e.CanClose;
            // When a text list is assigned, it takes all messages and messageText is left
            // untouched.
            if (textList) {
                if (!appendMessage) {
                    textList.Clear();
                }
                textList.Add(e.Text);
                return;
            }

            if (appendMessage) {
                // Appended text is joined directly with no separator, so callers must supply their
                // own line breaks.
                messageText.text = messageText.text + e.Text;
            }
            else {
                messageText.text = e.Text;
            }
        }

        /// <summary>
        /// Handler attached to the Close button component OnClick property
        /// </summary>
        public void OnCloseClicked() {
            // The dialog is unregistered first, then its text is cleared so the next popup starts
            // empty.
            DialogManager.ClosingDialog(this);
            if (textList) {
                textList.Clear();
            }
            else {
                messageText.text = string.Empty;
            }
        }

        #region DialogBase Overrides

        protected override void OnInitialize() { }

        protected override void OnRegisterEventHandlers() { }

        protected override void OnUnRegisterEventHandlers() { }

        protected override void OnShow() {
            screenOverlay.SetActive(isFullScreen);
            closeButton.gameObject.SetActive(canClose);
        }

        #endregion

        #region MonoBehaviour Methods

        void Start() {
            EventDelegate.Add(closeButton.onClick, OnCloseClicked);
        }

        /// <summary>
        /// Keeps the close button in step with canClose, since canClose can change between shows
        /// without OnShow running.
        /// </summary>
        void Update() {
            if (closeButton.gameObject.activeSelf != canClose) {
                closeButton.gameObject.SetActive(canClose);
            }
        }

        #endregion
    }
}
