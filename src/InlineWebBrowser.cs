/*
 * Dialog with full-screen and windowed layouts for a web view, though both static Show methods
 * only pass the URL to Application.OpenURL for the platform to open. The isFullScreen property
 * swaps the toolbars and re-anchors the content and web view. The dialog returns to windowed on
 * wake and on hide.
 */
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class InlineWebBrowser : DialogBase {
 public GameObject webView = null;
 public UIWidget dialogContent = null;
 public UIWidget fullScreenToolbar = null;
 public UIWidget windowedToolbar = null;
 public UIWidget webViewSizer = null;

 static public void ShowFullScreen(string pUrl)
 {
  Application.OpenURL(pUrl);
 }

 static public void Show(string pUrl)
 {
  Application.OpenURL(pUrl);
 }

 #region Private Fields

 private string _url;
 private bool _isFullScreen = false;
 private int _screenWidth = 0;
 private int _screenHeight = 0;
 private bool _browserIsShowing = false;

 #endregion

 #region Public Methods

 /// <summary>
 /// Full screen spans the whole parent height and puts the web view 10 below the toolbar, e.g. -50
 /// for a 40-high toolbar; windowed leaves 29 at the top, starts at 10% of the height and offsets
 /// the web view by 5.
 /// </summary>
 public bool isFullScreen {
  get { return _isFullScreen; }
  set {
   _isFullScreen = value;

   fullScreenToolbar.gameObject.SetActive(_isFullScreen);
   windowedToolbar.gameObject.SetActive(!_isFullScreen);

   if (_isFullScreen) {
    dialogContent.topAnchor.relative = 1.0f;
    dialogContent.topAnchor.absolute = 0;
    dialogContent.bottomAnchor.relative = 0;
    dialogContent.bottomAnchor.absolute = 0;

    dialogContent.UpdateAnchors();

    webViewSizer.topAnchor.absolute = -(fullScreenToolbar.height + 10);
   } else {
    dialogContent.topAnchor.relative = 1.0f;
    dialogContent.topAnchor.absolute = -(29);
    dialogContent.bottomAnchor.relative = 0.1f;
    dialogContent.bottomAnchor.absolute = 0;

    dialogContent.UpdateAnchors();

    webViewSizer.topAnchor.absolute = -5;
   }
  }
 }

 public void BrowserBack() {
 }

 public void BrowserForward() {
 }

 #endregion

 #region Protected Methods

 protected override void OnAwake() {
  base.OnAwake();

  isFullScreen = false;
 }

 protected override void OnShow() {
  base.OnShow();
 }

 protected override void OnHide() {
  // Hiding restores the windowed layout, so the next show starts windowed.
  isFullScreen = false;
 }

 protected override void OnRegisterEventHandlers() {
 }

 protected override void OnUnRegisterEventHandlers() {
 }

 #endregion
}
