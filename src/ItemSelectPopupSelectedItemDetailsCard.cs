/*
 * Detail panel for the item currently selected in the enclosing ItemSelectPopup. It finds the
 * popup's context through its parents, then a coroutine polls selectedItem each frame and redraws
 * when the reference changes. Show switches between a "nothing selected" message and the detail
 * root, and UpdateVisuals fills in the name, subtitle, description, cost, durability, value and a
 * pros/cons list. _isUpdating keeps just one polling loop running. OnDisable resets it, because
 * deactivating the object stops its coroutines and OnEnable must be able to start a new one.
 */
using System.Collections;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class ItemSelectPopupSelectedItemDetailsCard : MonoBehaviour
{
	public UITexture icon;

	public UILabel notSelectedMessage;

	public GameObject itemDetailsRoot;

	public UILabel title;

	public UILabel subTitle;

	public UILabel description;

	public UILabel equipPoints;

	public UILabel durability;

	public UILabel creditValue;

	public UITextList detailsTextList;

	public string resourcePath = "items";

	private ItemSelectPopupContext _itemSelectPopupContext;

	private bool _isInitialized;

	private bool _isStarted;

	private EquipmentItem _backingItem;

	private bool _isUpdating;

	/// <summary>
	/// Caches the shown item so the polling loop can compare against it. Objects are toggled only
	/// when their state differs. Null also scrolls the details list back to the top.
	/// </summary>
	private void Show(EquipmentItem item)
	{
		_backingItem = item;
		if (item == null)
		{
			if (!notSelectedMessage.gameObject.activeSelf)
			{
				notSelectedMessage.gameObject.SetActive(true);
			}
			if (itemDetailsRoot.gameObject.activeSelf)
			{
				itemDetailsRoot.gameObject.SetActive(false);
			}
			detailsTextList.scrollValue = 0f;
			return;
		}
		if (notSelectedMessage.gameObject.activeSelf)
		{
			notSelectedMessage.gameObject.SetActive(false);
		}
		if (!itemDetailsRoot.gameObject.activeSelf)
		{
			itemDetailsRoot.gameObject.SetActive(true);
		}
		UpdateVisuals(item);
	}

	private void UpdateVisuals(EquipmentItem item)
	{
		// A null item hides this whole card; otherwise the card reactivates itself.
		if (item == null)
		{
			NGUITools.SetActiveSelf(base.gameObject, false);
			return;
		}
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		LoadItemTexture(item.Icon);
		StringBuilder nameBuilder = new StringBuilder(100);
		StringBuilder subTitleBuilder = new StringBuilder(100);
		StringBuilder descriptionBuilder = new StringBuilder(500);
		item.AppendName(nameBuilder);
		Markup.GetNGUI(nameBuilder);
		title.text = nameBuilder.ToString();
		// Rarity markup goes in front so it applies to the whole subtitle.
		subTitleBuilder.Append(item.Rarity.GetMarkup());
		item.AppendSubTitle(subTitleBuilder);
		Markup.GetNGUI(subTitleBuilder);
		subTitle.text = subTitleBuilder.ToString();
		item.AppendDescription(descriptionBuilder);
		Markup.GetNGUI(descriptionBuilder);
		description.text = descriptionBuilder.ToString();
		equipPoints.text = $"{item.EPCost}";
		durability.text = $"{item.Durability}%";
		// Custom format: 1234567 shows as $1,234,567, and 0 shows as "$" alone.
		creditValue.text = $"{item.ActualCreditValue:$###,###,###}";
		StringBuilder detailsBuilder = new StringBuilder();
		detailsTextList.Clear();
		// Every Pros line starts with [g] and every Cons line with [r]. For example, "A\nB"
		// becomes "[g]A\n[g]B", and Markup.GetNGUI then converts these tags.
		detailsBuilder.AppendFormat("{0}", "[g]");
		string replaceString = "\n[g]";
		detailsBuilder.AppendLine(item.Pros.Replace("\n", replaceString));
		detailsBuilder.AppendFormat("{0}", "[r]");
		replaceString = "\n[r]";
		detailsBuilder.AppendLine(item.Cons.Replace("\n", replaceString));
		Markup.GetNGUI(detailsBuilder);
		detailsTextList.Add(detailsBuilder.ToString());
		detailsTextList.scrollValue = 0f;
		// A bar size under 1 means the text is taller than the view, so only then is the scrollbar
		// shown.
		if (detailsTextList.scrollBar.barSize < 1f)
		{
			NGUITools.SetActiveSelf(detailsTextList.scrollBar.gameObject, true);
		}
		else
		{
			NGUITools.SetActiveSelf(detailsTextList.scrollBar.gameObject, false);
		}
	}

	private void LoadItemTexture(ItemIcon itemIcon)
	{
		string path = $"{resourcePath}/{itemIcon}";
		Texture2D tex = Resources.Load<Texture2D>(path);
		if (tex == null)
		{
			this.LogD($"did not load {path}");
		}
		else
		{
			icon.mainTexture = tex;
		}
	}

	private void TryInitialize()
	{
		// Needs both the parent popup and its context. If either is missing, _isInitialized stays
		// false and OnEnable retries.
		ItemSelectPopup itemSelectPopup = NGUITools.FindInParents<ItemSelectPopup>(base.gameObject);
		if (itemSelectPopup == null)
		{
			return;
		}
		_itemSelectPopupContext = itemSelectPopup.context;
		if (_itemSelectPopupContext == null)
		{
			return;
		}
		_itemSelectPopupContext = itemSelectPopup.context;
		_isInitialized = true;
	}

	/// <summary>
	/// Waits one frame so the parent popup's OnAwake has created its context before it is looked
	/// up; without a context the polling waits for a later enable.
	/// </summary>
	private IEnumerator Start()
	{
		Show(null);
		yield return 1;
		TryInitialize();
		_isStarted = true;
		if (_isInitialized)
		{
			StartCoroutine(UpdateCardCoroutine());
		}
	}

	/// <summary>
	/// Before Start has run, enabling does nothing, because Start handles the first initialization.
	/// Afterwards, each enable retries initialization if needed and restarts polling from a blank
	/// card.
	/// </summary>
	private void OnEnable()
	{
		if (_isStarted)
		{
			if (!_isInitialized)
			{
				TryInitialize();
			}
			if (_isInitialized)
			{
				Show(null);
				StartCoroutine(UpdateCardCoroutine());
			}
		}
	}

	private void OnDisable()
	{
		_isUpdating = false;
	}

	private IEnumerator UpdateCardCoroutine()
	{
		if (_isUpdating)
		{
			yield break;
		}
		_isUpdating = true;
		yield return 1;
		// Resetting to null after a frame makes the first loop pass redraw if a selection already
		// exists.
		_backingItem = null;
		Show(_backingItem);
		while (true)
		{
			yield return 1;
			if (_backingItem != _itemSelectPopupContext.selectedItem)
			{
				_backingItem = _itemSelectPopupContext.selectedItem;
				Show(_backingItem);
			}
		}
	}
}
