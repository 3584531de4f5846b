/*
 * A shop card for one premium item, chosen by the itemType set in the inspector. Initialize maps
 * that type to a PurchaseItem and hides or shows the activate button. For toggleable boosts it
 * also installs three delegates: a visuals updater, a name formatter that appends the owned count,
 * and an activate handler. Update runs every frame. In the editor it renames the object and
 * rebuilds the card. In play mode it redraws only when the Buyables change flag moves. Purchase
 * clicks call DoPurchase, and activate clicks go through the installed handler.
 */
using Spellbook.Unity.SBUI;
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using UnityEngine;

[ExecuteInEditMode]
public class BlackDollarItemCard : MonoBehaviour
{
	/// <summary>
	/// Unity serializes enum fields by their integer value, so inserting or reordering members
	/// would change which item existing cards show.
	/// </summary>
	public enum BlackDollarItemType
	{
		EarthJump,
		CorpJump,
		RiftJump,
		HyperDrive,
		SuperCharge,
		Tactics,
		MindSurge,
		Accelerate,
		CreditExchange,
		RaiseBankCap,
		RaiseInventoryCap,
		Fighter,
		RepairDrone,
		Mines,
		WyrdInvader,
		WyrdAssassin,
		WyrdReaper,
		AllianceHyperDrive,
		AllianceSuperCharge,
		AllianceTactics,
		AllianceMindSurge,
		AllianceAccelerate,
	};


	//===============================
	// UNITY INSPECTOR EXPOSED
	#region Unity Inspector Exposed
	public GameObject visualNode;
	public UILabel itemName;
	public UILabel itemDescription;
	public UILabel itemCost;
    public SBUIButton purchaseButton;
	public SBUIButton activateButton;
	public UISprite isActiveFill;
	public UILabel isActiveLabel;
	public Color activeColor;
	public Color inactiveColor;
	public UISprite icon;
	/// <summary>
	/// Used only in the editor-time name prefix, so cards list in this order in the hierarchy.
	/// </summary>
	public int sortOrder;
	public BlackDollarItemType itemType;
	#endregion Unity Inspector Exposed


	//===============================
	// PROTECTED PROPERTIES
	#region Protected Properties
	protected PurchaseItem mItem;
	#endregion Protected Properties


	//===============================
	// PUBLIC PROPERTIES
	#region Public Properties

	public string ItemName
	{
		get
		{
			if(mItem == null)
			{
				return string.Empty;
			}

			// In the editor the formatter is skipped because the game state it reads may not
			// exist, so only the plain item name is shown.
			if(_formattedItemName == null || !Application.isPlaying)
			{
				return mItem.Name;
			}

			return _formattedItemName();
		}
	}

	public string ItemDescription
	{
		get
		{
			if(mItem == null)
			{
				Log.D(this, "ItemDescription", string.Format("{0} - ItemDescription, mItem is null", name));
				return string.Empty;
			}

			return mItem.Description;
		}
	}

	public string ItemCost
	{
		get
		{
			// Assumes Initialize has set mItem. Unlike the other two properties, there is no null
			// check here.
			var cost = mItem.Cost;
			return cost.ToString();
		}
	}

	#endregion Public Properties


	//===============================
	// PRIVATE METHODS
	#region Private Methods

	private void UpdateVisuals()
	{
		// Labels are written in edit mode too, so designers see the name, description and cost
		// without running the game.
		itemName.text = ItemName;
		itemDescription.text = ItemDescription;
        itemCost.text = ItemCost;

		// The delegates read live game state, so they run only in play mode.
		if (!Application.isPlaying)
		{
			return;
		}

		// there are items that don't have visual stuff
		//
		if (_onUpdateVisuals == null)
		{
			return;
		}

		_onUpdateVisuals();
	}

	/// <summary>
	/// Initializes every part of this cards mojo based on the
	/// item type chosen.
	/// </summary>
	void Initialize()
	{
		_clientBuyablesLastChangedId = Int32.MinValue;

		switch (itemType)
		{
		case BlackDollarItemType.EarthJump:
			{
				mItem = PurchaseItem.EarthJump;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				// Cards without an activate button move the icon to the origin. The toggleable
				// cases restore the position Awake captured.
				icon.transform.localPosition = Vector3.zero;
				break;
			}
		case BlackDollarItemType.CorpJump:
			{
				mItem = PurchaseItem.CorpJump;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
		case BlackDollarItemType.RiftJump:
			{
				mItem = PurchaseItem.RiftJump;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
            }
        case BlackDollarItemType.Fighter:
			{
				mItem = PurchaseItem.Fighter;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.RepairDrone:
			{
				mItem = PurchaseItem.RepairDrone;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.Mines:
			{
				mItem = PurchaseItem.Mines;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.WyrdInvader:
			{
				mItem = PurchaseItem.WyrdInvader;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.WyrdAssassin:
			{
				mItem = PurchaseItem.WyrdAssassin;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.WyrdReaper:
			{
				mItem = PurchaseItem.WyrdReaper;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.AllianceHyperDrive:
			{
				mItem = PurchaseItem.AllianceHyperDrive;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.AllianceSuperCharge:
			{
				mItem = PurchaseItem.AllianceSuperCharge;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.AllianceTactics:
			{
				mItem = PurchaseItem.AllianceTactics;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.AllianceMindSurge:
			{
				mItem = PurchaseItem.AllianceMindSurge;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
        case BlackDollarItemType.AllianceAccelerate:
			{
				mItem = PurchaseItem.AllianceAccelerate;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
		case BlackDollarItemType.CreditExchange:
			{
				mItem = PurchaseItem.CreditExchange;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);
				icon.transform.localPosition = Vector3.zero;
				break;
			}
		case BlackDollarItemType.HyperDrive:
			{
				// The HyperDrive, SuperCharge, Tactics and MindSurge cases follow one pattern,
				// each reading its own count and suspend flag.
				mItem = PurchaseItem.HyperDrive;
				NGUITools.SetActiveSelf(activateButton.gameObject, true);

				// Count 0 or below hides the ON/OFF indicator. Example: HyperDrive 3 with
				// SuspendHyperDrive true shows the fill in inactiveColor and the label "OFF".
				_onUpdateVisuals = () =>
				{
					if(TibProxy.gameState.Buyables.HyperDrive <= 0)
					{
						isActiveFill.enabled = false;
						isActiveLabel.enabled = false;
						return;
					}
					
					isActiveFill.enabled = true;
					isActiveLabel.enabled = true;
					isActiveFill.color = TibProxy.gameState.Buyables.SuspendHyperDrive ? inactiveColor : activeColor;
					isActiveLabel.text = TibProxy.gameState.Buyables.SuspendHyperDrive ? "OFF" : "ON";
				};

				// Appends the remaining count. With HyperDrive at 3 the name reads "<name> (3)".
				_formattedItemName = () => 
				{ 
					return string.Format("{0} ({1})", mItem.Name, TibProxy.gameState.Buyables.HyperDrive);
				};

				_onActivateClicked = () =>
				{
					// Re-checks the count at click time, so a used-up boost cannot be toggled even
					// if the button is still shown.
					if (TibProxy.gameState.Buyables.HyperDrive > 0)
					{
						TibProxy.gameState.Buyables.ToggleHyperDrive();
					}
				};
				icon.transform.localPosition = _iconOriginalLoc;
				break;
			}

		case BlackDollarItemType.SuperCharge:
			{
				mItem = PurchaseItem.SuperCharge;
				NGUITools.SetActiveSelf(activateButton.gameObject, true);

				_onUpdateVisuals = () =>
				{
					if(TibProxy.gameState.Buyables.SuperCharge <= 0)
					{
						isActiveFill.enabled = false;
						isActiveLabel.enabled = false;
						return;
					}

					isActiveFill.enabled = true;
					isActiveLabel.enabled = true;
					isActiveFill.color = TibProxy.gameState.Buyables.SuspendSuperCharge ? inactiveColor : activeColor;
					isActiveLabel.text = TibProxy.gameState.Buyables.SuspendSuperCharge ? "OFF" : "ON";
				};

				_formattedItemName = () => 
				{ 
					return string.Format("{0} ({1})", mItem.Name, TibProxy.gameState.Buyables.SuperCharge);
				};

				_onActivateClicked = () =>
				{
					if (TibProxy.gameState.Buyables.SuperCharge > 0)
					{
						TibProxy.gameState.Buyables.ToggleSuperCharge();
					}
				};
				icon.transform.localPosition = _iconOriginalLoc;
				break;
			}

		case BlackDollarItemType.Tactics:
			{
				mItem = PurchaseItem.Tactics;
				NGUITools.SetActiveSelf(activateButton.gameObject, true);

				_onUpdateVisuals = () =>
				{
					if(TibProxy.gameState.Buyables.Tactics <= 0)
					{
						isActiveFill.enabled = false;
						isActiveLabel.enabled = false;
						return;
					}
					
					isActiveFill.enabled = true;
					isActiveLabel.enabled = true;
					isActiveFill.color = TibProxy.gameState.Buyables.SuspendTactics ? inactiveColor : activeColor;
					isActiveLabel.text = TibProxy.gameState.Buyables.SuspendTactics ? "OFF" : "ON";
				};

				_formattedItemName = () => 
				{ 
					return string.Format("{0} ({1})", mItem.Name, TibProxy.gameState.Buyables.Tactics);
				};

				_onActivateClicked = () =>
				{
					if (TibProxy.gameState.Buyables.Tactics > 0)
					{
						TibProxy.gameState.Buyables.ToggleTactics();
					}
				};
				icon.transform.localPosition = _iconOriginalLoc;
				break;
			}

		case BlackDollarItemType.MindSurge:
			{
				mItem = PurchaseItem.MindSurge;
				NGUITools.SetActiveSelf(activateButton.gameObject, true);

				_onUpdateVisuals = () =>
				{
					if(TibProxy.gameState.Buyables.MindSurge <= 0)
					{
						isActiveFill.enabled = false;
						isActiveLabel.enabled = false;
						return;
					}

					isActiveFill.enabled = true;
					isActiveLabel.enabled = true;
					isActiveFill.color = TibProxy.gameState.Buyables.SuspendMindSurge ? inactiveColor : activeColor;
					isActiveLabel.text = TibProxy.gameState.Buyables.SuspendMindSurge ? "OFF" : "ON";
				};

				_formattedItemName = () => 
				{ 
					return string.Format("{0} ({1})", mItem.Name, TibProxy.gameState.Buyables.MindSurge);
				};

				_onActivateClicked = () =>
				{
					if (TibProxy.gameState.Buyables.MindSurge > 0)
					{
						TibProxy.gameState.Buyables.ToggleMindSurge();
					}
				};

				icon.transform.localPosition = _iconOriginalLoc;
				break;
			}
		case BlackDollarItemType.Accelerate:
			{
				mItem = PurchaseItem.Accelerate;
				// Accelerate shows its count in the name but has no activate button and no ON/OFF
				// indicator.
				NGUITools.SetActiveSelf(activateButton.gameObject, false);

				_formattedItemName = () => 
				{ 
					return string.Format("{0} ({1})", mItem.Name, TibProxy.gameState.Buyables.Accelerate);
				};
				icon.transform.localPosition = Vector3.zero;
				break;
			}
		case BlackDollarItemType.RaiseBankCap:
			{
				mItem = PurchaseItem.RaiseBankCap;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);

				// Shows usage against the cap. With 12 banked items and a cap of 50 the name reads
				// "<name> (12/50)".
				_formattedItemName = () => 
				{ 
					return string.Format("{0} ({1}/{2})", mItem.Name, TibProxy.gameState.Bank.ItemCount, TibProxy.gameState.Buyables.BankCap);
				};
				icon.transform.localPosition = Vector3.zero;
				break;
			}
		case BlackDollarItemType.RaiseInventoryCap:
			{
				mItem = PurchaseItem.RaiseInventoryCap;
				NGUITools.SetActiveSelf(activateButton.gameObject, false);

				_formattedItemName = () => 
				{ 
					// The same pattern, using the ship inventory count against InventoryCap.
					return string.Format("{0} ({1}/{2})", mItem.Name, TibProxy.gameState.MyShip.Inventory.Count, TibProxy.gameState.Buyables.InventoryCap);
				};
				icon.transform.localPosition = Vector3.zero;
				break;
			}
		}
	}

	private void OnPurchaseClicked()
	{
		// Sends the purchase request for this card's item through the game state.
		TibProxy.gameState.DoPurchase(mItem);
	}

	private void OnActivateClicked()
	{
		// Button can be disabled, but EventDelegate handlers still 
		// get notified; so we have to do a manual check
		if (!activateButton.enabled)
		{
			return;
		}

		// Null for every type that installs no handler, which is every case except the four
		// toggleable boosts.
		if (_onActivateClicked == null)
		{
			return;
		}
		_onActivateClicked();
	}

	int _clientBuyablesLastChangedId;
	Action _onUpdateVisuals;
	Action _onActivateClicked;
	Func<string> _formattedItemName;
	Vector3 _iconOriginalLoc;

	private void Awake()
	{
		// Must be captured before Initialize, which may move the icon to the origin and overwrite
		// this position.
		_iconOriginalLoc = icon.transform.localPosition;
		Initialize();
		// Handlers are added once here, not in OnEnable, so disabling and re-enabling the card
		// does not add them twice.
		EventDelegate.Add(activateButton.onClick, OnActivateClicked);
        EventDelegate.Add(purchaseButton.onClick, OnPurchaseClicked);
	}
	
	private void OnEnable()
	{
		// Forces a redraw on the first Update after enabling. The indicator stays hidden until
		// then, so stale ON/OFF state is not shown.
		_clientBuyablesLastChangedId = Int32.MinValue;

		isActiveFill.enabled = false;
		isActiveLabel.enabled = false;
	}

	private void Update()
	{
		if (!Application.isPlaying)
		{
			// The name is built from the zero-padded sort order and the item type. Example: sort
			// order 3 with Tactics gives "03-Tactics".
			this.name = string.Format("{0:00}-{1}", sortOrder, itemType);
			Initialize();
			UpdateVisuals();
			return;
		}

		// The card may be active before the game state or buyables exist; it waits until both are
		// present.
		if (TibProxy.gameState == null || TibProxy.gameState.Buyables == null)
		{
			return;
		}

		// A matching flag means nothing bought or toggled since the last redraw, so labels are not
		// rewritten every frame.
		if (_clientBuyablesLastChangedId == TibProxy.gameState.Buyables.LastChangeFlagID)
		{
			return;
		}

		UpdateVisuals();
		_clientBuyablesLastChangedId = TibProxy.gameState.Buyables.LastChangeFlagID;
	}
	#endregion Private Methods

}
