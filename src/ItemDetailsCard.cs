using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

/// <summary>
/// Detail view of the context's engineered item. It redraws only when the context has been updated
/// since the last redraw.
/// </summary>
public class ItemDetailsCard : MonoBehaviour {
 public UITexture icon;
 public UILabel title;
 public UILabel subTitle;
 public UILabel description;
 public UILabel equipPoints;
 public UILabel durability;
 public UILabel creditValue;
 public UITextList detailsTextList;
 public string resourcePath = "items";

 public ItemDetailsContext dialogContext { get; set; }

 private int _lastUpdateFrame;

 #region private methods

 private void UpdateVisuals() {
  if (dialogContext == null || dialogContext.engineeredItem == null) return;

  var item = dialogContext.engineeredItem;
  LoadItemTexture(item.Icon);
  var titleSb = new StringBuilder(100);
  var subTitleSb = new StringBuilder(100);
  var descriptionSb = new StringBuilder(500);

  item.AppendName(titleSb);
  titleSb.GetNGUI();
  title.text = titleSb.ToString();

  subTitleSb.Append(item.Rarity.GetMarkup());
  item.AppendSubTitle(subTitleSb);
  subTitleSb.GetNGUI();
  subTitle.text = subTitleSb.ToString();

  item.AppendDescription(descriptionSb);
  descriptionSb.GetNGUI();
  description.text = descriptionSb.ToString();

  equipPoints.text = string.Format("{0}", item.EPCost);
  durability.text = string.Format("{0}%", item.Durability);
  // Shows thousands separators and a dollar sign, so 1234567 appears as $1,234,567.
  creditValue.text = string.Format("{0:$###,###,###}", item.ActualCreditValue);

  var stats = new StringBuilder();
  stats.AppendFormat("{0}", "[g]");
  // Each newline is followed by the colour tag again, so every line of pros is green and every
  // line of cons is red.
  string colorPre = "\n[g]";
  stats.AppendLine(item.Pros.Replace("\n", colorPre));

  stats.AppendFormat("{0}", "[r]");
  colorPre = "\n[r]";
  stats.AppendLine(item.Cons.Replace("\n", colorPre));

  stats.GetNGUI();

  detailsTextList.Clear();
  detailsTextList.Add(stats.ToString());
  detailsTextList.scrollValue = 0;

  // The scrollbar is shown only when its bar is smaller than the track, that is, when the text
  // overflows. The bar size read here is from this fill.
  if (detailsTextList.scrollBar.barSize < 1.0f) {
   NGUITools.SetActiveSelf(detailsTextList.scrollBar.gameObject, true);
  } else {
   NGUITools.SetActiveSelf(detailsTextList.scrollBar.gameObject, false);
  }
 }

 private void ResetVisuals() {
  if (detailsTextList) {
   detailsTextList.Clear();
  }

  title.text = string.Empty;
  subTitle.text = string.Empty;
  description.text = string.Empty;
  equipPoints.text = string.Empty;
  durability.text = string.Empty;
  creditValue.text = string.Empty;
  icon.mainTexture = null;
 }

 private void LoadItemTexture(ItemIcon itemIcon) {
  // The texture is loaded from a Resources path built as resourcePath/icon. On a miss the old
  // texture stays, and the miss is only logged.
  string path = string.Format("{0}/{1}", resourcePath, itemIcon);
  var tex = Resources.Load<Texture2D>(path);

  if (tex == null) {
   this.LogD(string.Format("did not load {0}", path));
   return;
  }

  icon.mainTexture = tex;
 }

 #endregion

 #region private MonoBehavior extensions

 private void OnEnable() {
  ResetVisuals();
  // The cleared card draws the context again on its next Update.
  _lastUpdateFrame = int.MinValue;
 }

 private void Update() {
  if (dialogContext == null) {
   return;
  }

  // The frame before this one is stored, so a change stamped later in this frame, after this
  // draw, is still newer on the next frame (a change stamped before it draws once more then).
  if (_lastUpdateFrame < dialogContext.lastUpdateFrame) {
   UpdateVisuals();
   _lastUpdateFrame = Time.frameCount - 1;
  }
 }

 void OnDisable() {
  // Garbage Collection Hack. NGUI likely assigns a new mesh on the widget from the font.
  // This mesh is getting stuck as a leak and needs to be destroyed properly.
  ResetVisuals();
 }

 #endregion
}
