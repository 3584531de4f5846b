/*
 * Implements a pooled scroll-view cell that shows one EquipmentItem, with optional toggle
 * selection tied to its parent GeneralEquipmentItemScrollView. OnSpawned finds the scroll view if
 * it is unset and clears the visuals. It then joins the scroll view's toggle group, subscribes the
 * selection handler and hides the cell at alpha 0. Two frames later, LateUpdate re-lays out the
 * labels and re-enables the child widgets, and Update restores the alpha. Setting itemIconName
 * starts an asynchronous Resources load and cancels any earlier one. Subclasses override Update,
 * OnSpawned and OnDespawned and call the base versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;

[RequireComponent(typeof(UIWidget))]
public class GeneralEquipmentItemCell: MonoBehaviour, IScrollViewCell {
    public UITexture itemIcon;
    public GameObject equippedIndicatorIcon;
    public UILabel title;
    public UILabel subTitle;
    public UILabel description;
    public UILabel itemPros;
    public UILabel itemCons;
    public UILabel equipPoints;
    public UILabel durability;
    public UILabel creditValue;
    public UILabel actualBlackDollarValue;
    public UILabel actualCreditValue;
    public UILabel specialNote;
    public GeneralEquipmentItemScrollView scrollView;
	
	public string resourcePath = "items";
	public int minHeight;

	string _itemIconName;
	bool _isEquipped = false;
	
    UIWidget _widget;
    UIToggle _toggle;
	UIWidget[] _widgets;
    int _spawnedFrame;
    Coroutine _loadItemTextureRoutine;

    public EquipmentItem item { get; set; }
    /// <summary>
    /// Setting the same name again does nothing. An empty name clears the icon. Any other name
    /// restarts the load, so only the latest name's texture is applied: set "a" and then "b" before
    /// "a" finishes, and only b's coroutine is still running to assign it.
    /// </summary>
    public string itemIconName {
        get {
	        return _itemIconName;
        }
        set {
            if (value.Equals(_itemIconName)) {
                return;
            }
	        _itemIconName = value;
            if (itemIcon == null) {
                return;
            }

            if (String.IsNullOrEmpty(_itemIconName)) {
	            itemIcon.mainTexture = null;
            }
            else {
                if (_loadItemTextureRoutine != null) {
                    StopCoroutine(_loadItemTextureRoutine);
                }
	            _loadItemTextureRoutine = StartCoroutine(LoadItemTexture());
			}
        }
    }

    /// <summary>
    /// The setter shows or hides the equipped marker immediately. Update recomputes the value every
    /// frame.
    /// </summary>
    public bool isEquipped {
        get {
            return _isEquipped;
        }
        set {
            _isEquipped = value;
            if (equippedIndicatorIcon) {
                NGUITools.SetActiveSelf(equippedIndicatorIcon, _isEquipped);
            }
        }
    }
    public int width {
	    get { 
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    return _widget.width;
	    }
	    set {
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    _widget.width = value;
	    }
    }
    public int height {
	    get { 
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    return _widget.height;
	    }
	    set {
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    _widget.height = value;
	    }
    }
    /// <summary>
    /// Half the widget's width and height, measured from its centre.
    /// </summary>
    public Vector3 extents {
        get { return new Vector3(_widget.width * 0.5f, _widget.height * 0.5f, 0.0f); }
    }

    /// <summary>
    /// Clears the icon through itemIconName so any pending load is handled in one place. The toggle
    /// leaves its group, is unchecked and loses the scroll view handler, so an idle pooled cell
    /// does not report selection. OnSpawned adds the handler back.
    /// </summary>
    public virtual void ResetVisuals() {
        item = null;
        itemIconName = string.Empty;
        if (title) {
            title.text = string.Empty;
        }
        if (subTitle) {
            subTitle.text = string.Empty;
        }
        if (description) {
            description.text = string.Empty;
        }
        if (itemPros) {
            itemPros.text = string.Empty;
        }
        if (itemCons) {
            itemCons.text = string.Empty;
        }
        if (equipPoints) {
            equipPoints.text = string.Empty;
        }
        if (durability) {
            durability.text = string.Empty;
        }
        if(creditValue) {
            creditValue.text = string.Empty;
        }
        if(actualBlackDollarValue) {
            actualBlackDollarValue.text = string.Empty;
        }
        if(actualCreditValue) {
            actualCreditValue.text = string.Empty;
        }
        if (specialNote) {
            specialNote.text = string.Empty;
        }
        if (equippedIndicatorIcon) {
            equippedIndicatorIcon.gameObject.SetActive(false);
        }
        if (_toggle != null) {
            _toggle.group = 0;
            _toggle.value = false;
            if (scrollView != null) {
                EventDelegate.Remove(_toggle.onChange, scrollView.OnItemSelectionChanged);
            }
        }
        // Keeps the root widget but hides every child until the LateUpdate pass two frames after
        // the spawn.
        for (int i = 0; i < _widgets.Length; ++i) {
            if (_widgets[i] == _widget) {
                _widget.MarkAsChanged();
            }
            else {
                _widgets[i].enabled = false;
            }
        }
    }
    /// <summary>
    /// The name is read once when the coroutine starts. An asset that is missing or is not a
    /// Texture2D is logged and leaves the icon empty.
    /// </summary>
    IEnumerator LoadItemTexture() {
        string fileName = string.Format("{0}/{1}", resourcePath, itemIconName);
        ResourceRequest request = Resources.LoadAsync(fileName);

        yield return request;

        Texture2D tex = request.asset as Texture2D;
        if (tex == null) {
            Debug.Log(string.Format("did not load {0}", fileName));
            yield break;
        }
        itemIcon.mainTexture = tex;
    }
    /// <summary>
    /// The toggle is optional. Cells without one skip every selection step.
    /// </summary>
    void Awake() {
        _toggle = GetComponent<UIToggle>();
        _widget = GetComponent<UIWidget>();
        _widgets = GetComponentsInChildren<UIWidget>(true);
        if (equippedIndicatorIcon) {
            NGUITools.SetActiveSelf(equippedIndicatorIcon, false);
        }   
    }
    protected virtual void Update() {
        if (scrollView == null) {
            return;
        }
        // Restores visibility from two frames after the spawn onward. A cell spawned on frame 50
        // becomes visible on frame 52, the same frame LateUpdate re-enables its widgets.
        if (Time.frameCount >= _spawnedFrame + 2) {
            _widget.alpha = 1.0f;
        }

        // Equipped is derived from the list context. It is true only when the list shows equipped
        // items, its own or another's, and an item is set.
        isEquipped = (TibProxy.gameState != null && item != null && (
            scrollView.itemActionContext == EquipmentItemActionContext.EquippedSelf ||
            scrollView.itemActionContext == EquipmentItemActionContext.EquippedOther
            ));


        // In read-only contexts, selection is cleared and the collider is turned off so the cell
        // cannot be clicked. OnSpawned turns the collider back on.
        if (scrollView.itemActionContext == EquipmentItemActionContext.EquippedOther ||
            scrollView.itemActionContext == EquipmentItemActionContext.InventoryOther ||
            scrollView.itemActionContext == EquipmentItemActionContext.None) {
            if (_toggle != null) {
                _toggle.group = 0;
                _toggle.value = false;
                _toggle.GetComponent<Collider>().enabled = false;
            }
        }
        else if (_toggle != null) {
            // A selected cell that scrolls out of view is deselected.
            if (_toggle.value && !_widget.isVisible) {
                _toggle.value = false;
            }
        }
    }

    /// <summary>
    /// Fires exactly once per spawn, on the same frame that Update restores the alpha.
    /// </summary>
    void LateUpdate() {
        if (Time.frameCount != _spawnedFrame + 2) {
            return;
        }

        for (int i = 0; i < _widgets.Length; ++i) {
            var label = _widgets[i] as UILabel;

            if (label != null) {
                label.ProcessText();
            }
            _widgets[i].MarkAsChanged();
            _widgets[i].enabled = true;
        }
    }

    /// <summary>
    /// The scroll view is found before ResetVisuals, which needs it to remove the handler, and the
    /// handler is added only after that reset. Alpha 0 keeps half-built content hidden for the two
    /// frames before Update shows the cell.
    /// </summary>
    protected virtual void OnSpawned() {
        if (scrollView == null) {
            scrollView = NGUITools.FindInParents<GeneralEquipmentItemScrollView>(gameObject);
        }

        _spawnedFrame = Time.frameCount;
        ResetVisuals();

        if (_toggle != null && scrollView != null) {
            _toggle.optionCanBeNone = true;
            _toggle.group = scrollView.itemCellToggleGroup;
            _toggle.GetComponent<Collider>().enabled = true;
            EventDelegate.Add( _toggle.onChange, scrollView.OnItemSelectionChanged);
        }
        _widget.alpha = 0.0f;
    }

    /// <summary>
    /// Shrinks the cell back to minHeight and hides it while it waits in the pool.
    /// </summary>
    protected virtual void OnDespawned() {
        height = minHeight;
        ResetVisuals();

        _widget.alpha = 0.0f;
    }
}
