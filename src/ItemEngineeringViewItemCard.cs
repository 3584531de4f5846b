/*
 * A detail card for one equipment item. Show activates the card and starts a coroutine that works
 * over a few frames: it clears the old contents, loads the icon, then fills the name, subtitle,
 * description, equip points, durability, credit value and a colored pros and cons list.
 * _isUpdating marks a fill in progress and _myItem holds the item shown. Disabling the card clears
 * both and blanks the visuals, so the next Show starts fresh.
 */
#define UNITY_3_4_GTE
#define ADVINSPECT
#define ALTFONT
#define CHATUI

using System;
using System.Collections;
using System.Text;
using AdvancedInspector;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Extensions = TheInfiniteBlack.Unity.Extensions;

[AdvancedInspector]
public class ItemEngineeringViewItemCard : MonoBehaviour
{
    [Inspect(0)]
    public UITexture icon;

    [Inspect(1)]
    public string resourcePath = "items";

    [Inspect(2)]
    [Expandable(false)]
    public UILabel title;

    [Inspect(3)]
    [Expandable(false)]
    public UILabel subTitle;

    [Inspect(4)]
    [Expandable(false)]
    public UILabel description;

    [Inspect(5)]
    [Expandable(false)]
    public UILabel equipPoints;

    [Inspect(6)]
    [Expandable(false)]
    public UILabel durability;

    [Inspect(7)]
    [Expandable(false)]
    public UILabel creditValue;

    [Inspect(8)]
    [Expandable(false)]
    public UITextList detailsTextList;

    private bool _isUpdating;

    private EquipmentItem _myItem;

    /// <summary>
    /// Activate the card before starting the coroutine, because Unity will not run a coroutine on
    /// an inactive GameObject. Clearing _isUpdating lets a new item through even if an earlier
    /// update was cut short by a disable; an update still running is cut short here, as a disable
    /// does, so its lines never join the new item's.
    /// </summary>
    public void Show(EquipmentItem item)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (_isUpdating)
        {
            StopAllCoroutines();
            _myItem = null;
        }
        _isUpdating = false;
        StartCoroutine(UpdateVisualsCoroutine(item));
    }

    public void Hide()
    {
        NGUITools.SetActiveSelf(gameObject, false);
    }

    private IEnumerator UpdateVisualsCoroutine(EquipmentItem item)
    {
        // Stops a second fill from starting while one is under way.
        if (_isUpdating)
        {
            yield break;
        }

        _isUpdating = true;
        // A null item hides the card instead of drawing it.
        if (item == null)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }

            _isUpdating = false;
            yield break;
        }

        // Showing the same item again does not redraw it.
        if (item == _myItem)
        {
            yield break;
        }

        _myItem = item;

        // Each yield return 1 waits one frame, because Unity treats the integer as a plain
        // next-frame wait.
        yield return 1;
        gameObject.SetActive(true);

        yield return 1;
        ResetVisuals();

        yield return new WaitForEndOfFrame();
        LoadItemTexture(_myItem.Icon);

        var titleSb = new StringBuilder(100);
        var subtitleSb = new StringBuilder(100);
        var descriptionSb = new StringBuilder(500);

        _myItem.AppendName(titleSb);
        titleSb.GetNGUI();
        title.text = titleSb.ToString();

        subtitleSb.Append(_myItem.Rarity.GetMarkup());
        _myItem.AppendSubTitle(subtitleSb);
        subtitleSb.GetNGUI();
        subTitle.text = subtitleSb.ToString();

        _myItem.AppendDescription(descriptionSb);
        descriptionSb.GetNGUI();
        description.text = descriptionSb.ToString();

        equipPoints.text = string.Format("{0}", _myItem.EPCost);

        durability.text = string.Format("{0}%", _myItem.Durability);

        // With only # placeholders, 1234567 shows as $1,234,567, while a value of 0 shows as just
        // $.
        creditValue.text = string.Format("{0:$###,###,###}", _myItem.ActualCreditValue);

        var sb = new StringBuilder();
        const string Green = "[g]";
        // The color tag is added after each newline in Pros so every line keeps the color; for
        // example, A\nB becomes [g]A\n[g]B.
        string nl = "\n[g]";
        sb.AppendFormat("{0}", Green);
        sb.AppendLine(item.Pros.Replace("\n", nl));

        const string Red = "[r]";
        nl = "\n[r]";
        sb.AppendFormat("{0}", Red);
        sb.AppendLine(item.Cons.Replace("\n", nl));
        
        sb.GetNGUI();
        NGUITools.SetActiveSelf(detailsTextList.scrollBar.gameObject, true);
        detailsTextList.Add(sb.ToString());

        // Waiting a frame lets the text list update its scroll bar for the new text before barSize
        // is read. The bar then stays visible only when its size is under 1, that is, shorter than
        // its track.
        yield return 1;
        detailsTextList.scrollValue = 0;

        if (detailsTextList.scrollBar.barSize < 1)
        {
            NGUITools.SetActiveSelf(detailsTextList.scrollBar.gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(detailsTextList.scrollBar.gameObject, false);
        }

        _isUpdating = false;
    }

    private void LoadItemTexture(ItemIcon itemIcon)
    {
        // The icon is loaded from Resources under resourcePath followed by the icon's name.
        // ResetVisuals has already cleared the texture, so a missing file leaves the icon blank.
        string path = string.Format("{0}/{1}", resourcePath, itemIcon);
        var tex = Resources.Load<Texture2D>(path);
        if (tex == null)
        {
            this.LogD(string.Format("did not load {0}", path));
            return;
        }

        icon.mainTexture = tex;
    }

    private void ResetVisuals()
    {
        if (detailsTextList)
        {
            detailsTextList.Clear();
        }

        title.text = string.Empty;
        subTitle.text = string.Empty;
        description.text = string.Empty;
        equipPoints.text = string.Empty;
        durability.text = string.Empty;
        creditValue.text = string.Empty;

        if (icon.mainTexture == null)
        {
            return;
        }

        icon.mainTexture = null;
    }

    /// <summary>
    /// Unity stops this component's coroutines when it is disabled, so the in-progress flag and
    /// item are cleared here to let the next Show run a full fill.
    /// </summary>
    private void OnDisable()
    {
        _isUpdating = false;
        this.LogD("ItemEngineeringViewItemCard.OnDisable() Called on - " + gameObject.name);
        _myItem = null;
        ResetVisuals();
    }
}
