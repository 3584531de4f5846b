/*
 * Shows one side of a trade on a card: the player's name, credits, BlackDollars and an item with
 * its icon and description. Setting tradeComponent either resets the card or pushes each of the
 * component's values through the credits, blackDollars and item setters. Those setters write the
 * value back into the component and refresh their label. With no component, each setter returns
 * without changing anything.
 */
using System.Text;
using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;

public class TradeComponentCard : MonoBehaviour
{
    const string MsgNoBlackDollarsOffered = "No BlackDollars Offered";
    const string MsgNoCreditsOffered = "No Credits Offered";
    const string MsgNoItemOffered = "No Item Offered";
    
    public UILabel title;
    public UILabel creditsLabel;
    public UILabel blackDollarsLabel;
    public UILabel itemLabel;
    public UITexture itemIcon;
    
    public string resourcePath = "items";
    
    TradeComponent _tradeComponent;
    
    /// <summary>
    /// Set only; there is no getter. A null value blanks the card, and any other value fills the
    /// card from it.
    /// </summary>
    public TradeComponent tradeComponent
    {
        set
        {
            _tradeComponent = value;
            if (_tradeComponent == null)
            {
                ResetState();
            }
            else
            {
                // The component's own values are assigned back through the setters so each label
                // is drawn by one code path.
                title.text = value.Player == null ? "[Error:Target is Null]" : value.Player.Name;
                credits = value.Credits;
                blackDollars = value.BlackDollars;
                item = value.Item;
            }
        }
    }

    public int credits
    {
        get { return _tradeComponent==null?0:_tradeComponent.Credits; }
        set
        {
            if (_tradeComponent == null)
            {
                return;
            }
            _tradeComponent.Credits = value;
            // Zero or negative amounts show the "none offered" text. Example: 1234567 is shown as
            // "$1,234,567 Credits".
            creditsLabel.text = _tradeComponent.Credits > 0
                                    ? string.Format("{0:$###,###,###} Credits",
                                                    _tradeComponent.Credits)
                                    : MsgNoCreditsOffered;
        }
    }

    public int blackDollars
    {
        get { return _tradeComponent == null ? 0 : _tradeComponent.BlackDollars; }
        set
        {
            if (_tradeComponent == null)
            {
                return;
            }
            _tradeComponent.BlackDollars = value;
            // Same rule as credits, but without the dollar sign.
            blackDollarsLabel.text = _tradeComponent.BlackDollars > 0
                                         ? (blackDollarsLabel.text = string.Format("{0:###,###,###} BlackDollars",
                                                                                   _tradeComponent.BlackDollars))
                                         : MsgNoBlackDollarsOffered;
        }
    }

    public EquipmentItem item
    {
        get { return _tradeComponent == null ? null : _tradeComponent.Item; }
        set
        {
            if (_tradeComponent == null)
            {
                return;
            }
            // The new item is stored in the component before the label and icon are rebuilt.
            _tradeComponent.Item = value;
            if (_tradeComponent.Item == null)
            {
                // No item is loaded, so the icon is cleared here.
                itemIcon.mainTexture = null;
                itemLabel.text = MsgNoItemOffered;
            }
            else
            {
                LoadItemTexture(_tradeComponent.Item, itemIcon);
                // The label is built as the name with durability percent, then the rarity-marked
                // subtitle, then a required ship class line for Computer and Special items, then
                // the bind-on-equip note. Each coloured part is closed with the NGUI "[-]" tag.
                var sb = new StringBuilder(200);
                _tradeComponent.Item.AppendName(sb);
                sb.Append(" [" + _tradeComponent.Item.Durability + "%]");
                sb.AppendLine();
                sb.Append(_tradeComponent.Item.Rarity.GetMarkup());
                _tradeComponent.Item.AppendSubTitle(sb);
                sb.Append("[-]");
                Markup.GetNGUI(sb);

                sb.AppendLine();

                switch (_tradeComponent.Item.Type)
                {
                    case ItemType.Computer:
                        sb.Append("[b6d4ff]");
                        // Computer and Special items are cast to read their RequiredShip; other
                        // item types add no class line.
                        sb.Append(((ComputerItem) _tradeComponent.Item).RequiredShip + "-Class Ships");
                        sb.Append("[-]");
                        sb.AppendLine();
                        break;

                    case ItemType.Special:
                    {
                        sb.Append("[b6d4ff]");
                        sb.Append(((SpecialItem) _tradeComponent.Item).RequiredShip + "-Class Ships");
                        sb.Append("[-]");
                        sb.AppendLine();
                    }
                        break;
                }

                if (_tradeComponent.Item.BindOnEquip)
                {
                    sb.Append("[ff0000]");
                    sb.Append("Bind on Equip");
                    sb.Append("[-]");
                }

                itemLabel.text = sb.ToString();
            }
        }
    }

    private void ResetState()
    {
        // The component is cleared first, so the credits, blackDollars and item assignments below
        // return early. The labels are therefore set directly afterwards.
        _tradeComponent = null;
        title.text = string.Empty;
        credits = 0;
        blackDollars = 0;
        item = null;
        creditsLabel.text = MsgNoCreditsOffered;
        blackDollarsLabel.text = MsgNoBlackDollarsOffered;
        itemLabel.text = MsgNoItemOffered;

    }

    void LoadItemTexture(EquipmentItem itm, UITexture tex)
    {
        // Builds a Resources path from resourcePath and the item's Icon name, separated by a
        // slash.
        string path = string.Format("{0}/{1}", resourcePath, itm.Icon);
		var texture = UnityEngine.Resources.Load<Texture2D>(path); // look for a texture matching the item's Icon name
        // On a failed load, the old texture is cleared from the UITexture.
        if (texture == null)
        {
            this.LogD(string.Format("did not load {0}", path));
            tex.mainTexture = null;
        }
        else
        {
            tex.mainTexture = texture; // apply it to the item

        }
    }
}
