/*
 * Holds one header-and-status label pair that shows its GameObject when given text and hides it
 * when both strings are empty. UpdateStatusText returns false when both texts already match, and
 * true when it changed the labels or the visibility. The component requires a
 * FloatingStatusTextController among its parents and starts hidden.
 */
using System;
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    public class FloatingStatusText : MonoBehaviour
    {
        #region Public Fields
        public UILabel header;
        public UILabel status;
        public Color textColor;
        #endregion

        #region Private Fields
        GameObject _go;
        FloatingStatusTextController _controller;
        #endregion

        #region Methods

        public bool UpdateStatusText(string text)
        {
            return UpdateStatusText(text, string.Empty);
        }

        public bool UpdateStatusText(string headerText, string statusText)
        {
            // The no-change shortcut needs a status label; without one, every call goes on to
            // rewrite the header.
            if ((status) && header.text.Equals(headerText) && status.text.Equals(statusText)) { return false; }

            if (string.IsNullOrEmpty(headerText) && string.IsNullOrEmpty(statusText))
            {
                header.text = string.Empty;
                if (status) { status.text = string.Empty; }
                this.gameObject.SetActive(false);
                return true;
            }

            this.gameObject.SetActive(true);
            header.text = headerText;
            // An empty status string clears the status label while the header still shows.
            if (status && !string.IsNullOrEmpty(statusText))
            {
                status.text = statusText;
            }
            else if (status)
            {
                status.text = string.Empty;
            }
            return true;
        }
        #endregion

        #region MonoBehaviour
        void Awake()
        {
            _go = gameObject;
            _controller = NGUITools.FindInParents<FloatingStatusTextController>(gameObject);
            if (!_controller)
            {
                // Fails at load, so a misplaced instance shows up at once.
                throw new Exception("FloatingStatusTextController not found in parents of " + name);
            }
        }

        // Use this for initialization
        void Start()
        {
            // Stays hidden until the first call that passes text.
            gameObject.SetActive(false);
        }
        #endregion
    }
}
