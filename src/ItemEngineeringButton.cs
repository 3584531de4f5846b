/*
 * Shows an engineering button only while the dialog has a selected item that can take this
 * button's engineeringType, and checks this every frame. Otherwise the button is made invisible
 * and disabled. The dialog context comes from the parent ItemEngineeringDialog in Start.
 */
using TheInfiniteBlack.Library;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity;
using UnityEngine;

[RequireComponent(typeof(SBUIButton))]
[RequireComponent(typeof(UIWidget))]
public class ItemEngineeringButton : MonoBehaviour
{
	public EngineeringType engineeringType;
	UIWidget _widget;
	SBUIButton _button;
	ItemEngineeringDialogContext _dialogContext;

	void Awake()
	{
		_button = GetComponent<SBUIButton>();
		_widget = GetComponent<UIWidget>();
	}

	void Start()
	{
		var itemEngineeringDlg = NGUITools.FindInParents<ItemEngineeringDialog>(gameObject);
		if (!itemEngineeringDlg) 				this.LogD(string.Format("EngineeringItemListingView - could not find parent dialog"));
		else if (itemEngineeringDlg.dialogContext == null) 	this.LogD(string.Format("EngineeringItemListingView - dialog context is null"));
		
		_dialogContext = itemEngineeringDlg.dialogContext;
	}
	
	void Update()
	{
		if (_dialogContext == null || _dialogContext.selectedInventoryItem == null ||
		    _dialogContext.selectedInventoryItem.CanUpgrade(engineeringType) == false)
		{
			_widget.alpha = 0;
			_button.SetState(SBUIButtonComponent.State.Disabled);
		}
		else
		{
			_widget.alpha = 1;
			// State resets to Normal only when the button is disabled, so a pressed or hovered
			// state isn't overwritten each frame.
			if (!_button.isEnabled)
			{
				_button.SetState(SBUIButtonComponent.State.Normal);
			}
		}
	}
}
