/*
 * Shows a panel of ship details and context actions whenever the client raises a
 * show-entity-detail event for a ship entity. ActionOverlayDialog subscribes in OnAwake. On each
 * event it shows itself, fills its labels from the Ship in SetContext, sets up six
 * ActionOverlayDialogButton slots from the ship's relation to the player, and starts a coroutine
 * that fetches the pilot portrait. A button is either a plain click button with delegates appended
 * to onClick, or a toggle. A toggle gets down and up callbacks from InitializeToggleState and
 * re-syncs its look every frame through the handler from SetHandleToggleChange. OnHide and
 * OnDisable strip labels, callbacks and toggle settings, so the next SetContext starts from blank
 * buttons.
 */
using System;
using Spellbook.Unity;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;

using UnityEngine;

#region Action Overlay Dialog

/// <summary>
/// Unity adds the depth controller automatically because OnAwake fetches it from this same object.
/// </summary>
[RequireComponent(typeof(UIWidgetDepthGroupController))]
public class ActionOverlayDialog : DialogBase
{
    /// <summary>
    /// PortraitManager writes the pilot portrait into this texture, and UnloadPortrait checks its
    /// mainTexture.
    /// </summary>
    public  UITexture     portrait;
    public  UILabel       title;
    public  UILabel       subtitle;
    public  UILabel       shipClass;
    public  UILabel       level;
    public  UILabel       levelProgress;
    public  UILabel       totalXp;
    public  UISprite      shipIcon;
    public  GameObject    resourcesRoot;
    
    public  UILabel   metals;
    public  UILabel   organics;
    public  UILabel   gas;
    public  UILabel   radioactives;
    public  UILabel   darkmatter;

    /// <summary>
    /// These are the row-one slots. SetContext shows or hides each slot by relation and then
    /// repositions both grids.
    /// </summary>
    public  ActionOverlayDialogButton       button_1_1;
    public  ActionOverlayDialogButton       button_1_2;
    public  ActionOverlayDialogButton       button_1_3;
    
    public  ActionOverlayDialogButton       button_2_1;
    public  ActionOverlayDialogButton       button_2_2;
    public  ActionOverlayDialogButton       button_2_3;
    
    public  UIGrid                          buttonGrid1;
    
    public  UIGrid                          buttonGrid2;
    
    private UIWidgetDepthGroupController    _depthController;

    /// <summary>
    /// Sent to PortraitManager.LoadPortrait as the requested portrait size.
    /// </summary>
    public int portraitSize = 128;

    /// <summary>
    /// Joined with the numeric ship class to name the icon sprite; for example, class value 3 gives
    /// "entity_ship_3".
    /// </summary>
    public string shipSpritePrefix = "entity_ship_";

    public int     baseToggleGroup = 100;
    
    /// <summary>
    /// Builds the URL from the title label's current text and the proxy's server id, so it relies
    /// on SetContext having filled the title. After OnHide the title is empty.
    /// </summary>
    public void ShowLeaderboardPage()
    {
        sbyte serverId = TibProxy.Instance.serverId;
        string url = TheInfiniteBlack.Library.Client.WebFiles.GetPlayerLeaderboardUrl(title.text, serverId);
        InlineWebBrowser.Show(url);
    }
    #region Override Methods

    /// <summary>
    /// The subscription is made in OnAwake instead, because the handler is what calls Show and must
    /// already be attached while the dialog is hidden.
    /// </summary>
    protected  override   void    OnRegisterEventHandlers()
    {
    }

    /// <summary>
    /// Detaches the handler added in OnAwake; nothing else in this class attaches it again.
    /// </summary>
    protected  override   void    OnUnRegisterEventHandlers()
    {
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
    }

    protected  override   void    OnAwake()
    {
        _depthController = GetComponent<UIWidgetDepthGroupController>();

        // Removing before adding keeps a single subscription if OnAwake runs more than once
        // against the same TibProxy instance.
        TibProxy.Instance.onShowEntityDetailEvent -= TibProxy_onShowEntityDetailEvent;
        TibProxy.Instance.onShowEntityDetailEvent += TibProxy_onShowEntityDetailEvent;
        
        // Blank labels and icon mean nothing is shown until the first SetContext fills them.
        title.text                                  = string.Empty;
        subtitle.text                               = string.Empty;
        metals.text                                 = string.Empty;
        organics.text                               = string.Empty;
        gas.text                                    = string.Empty;
        radioactives.text                           = string.Empty;
        darkmatter.text                             = string.Empty;
        shipIcon.spriteName                         = string.Empty;
    }

    /// <summary>
    /// Hiding each button also clears its click and toggle callbacks, so lambdas that captured the
    /// previous ship do not stay attached for the next SetContext.
    /// </summary>
    protected  override   void    OnHide()
    {
        base.OnHide();
        title.text                       = string.Empty;
        subtitle.text                    = string.Empty;
        level.text                       = string.Empty;
        metals.text                      = string.Empty;
        organics.text                    = string.Empty;
        gas.text                         = string.Empty;
        radioactives.text                = string.Empty;
        darkmatter.text                  = string.Empty;
        shipIcon.spriteName              = string.Empty;
        
        UnloadPortrait();
        
        button_1_1.Hide();
        button_1_2.Hide();
        button_1_3.Hide();
        
        button_2_1.Hide();
        button_2_2.Hide();
        button_2_3.Hide();
    }

    #endregion

    #region Methods

    private  void Start()
    {
        // Clear children depths.
        _depthController.SetToBase();
    }

    /// <summary>
    /// Entities that are not ships leave the dialog untouched, and this Type check guards the cast
    /// below. The portrait loads asynchronously after the labels are filled, keyed by the pilot's
    /// name.
    /// </summary>
    private  void  TibProxy_onShowEntityDetailEvent(object sender, ShowEntityDetailEventArgs e)
    {
        if (e.Source.Type != EntityType.Ship)
        {
            return;
        }

        Ship ship = (Ship)e.Source;

        Show();
        SetContext(ship);
        StartCoroutine(LoadPortrait(ship.Player.Name));
    }

    /// <summary>
    /// Fills every label from the ship, then configures the six buttons from ship.Relation, then
    /// repositions both grids so the layout matches the buttons that were shown or hidden.
    /// </summary>
    private  void  SetContext(Ship ship)
    {
        // Ship Information
        
        title.text      = string.Format("{0}", ship.Title);
        subtitle.text   = ship.SubTitle;
        shipClass.text  = ship.Class.ToString();

        // Up to level 400, the panel shows the XP left to the next whole level, and the int cast
        // drops the fraction. For example, Level 12.40 gives nextLevel 13 and needed = LevelXP[13]
        // - XP.
        if (ship.Level <= 400)
        {
            var nextLevel = (int)ship.Level + 1;
            var needed = LevelHelper.LevelXP[nextLevel] - ship.XP;

            level.text        = string.Format("LVL {0:F2}", ship.Level);
            // The ###,### format groups thousands, so 1234567 prints as "1,234,567", while a value
            // of 0 prints as an empty string.
            levelProgress.text = string.Format("{0:###,###} XP to Level {1}", needed, nextLevel);
        }
        else
        {
            // Above 400 the level is marked as the maximum and the progress line is cleared.
            level.text        = string.Format("LVL {0:F2} (MAX)",ship.Level);
            levelProgress.text = string.Empty;
        }

        totalXp.text      = string.Format("{0:###,###} Total Xp",ship.XP);
        metals.text       = string.Format("{0}",ship.Metals);
        organics.text     = string.Format("{0}",ship.Organics);
        gas.text          = string.Format("{0}",ship.Gas);
        radioactives.text = string.Format("{0}",ship.Radioactives);
        darkmatter.text   = string.Format("{0}",ship.DarkMatter);

        // The sprite name is the prefix followed by the class's numeric value, not its name.
        shipIcon.spriteName = string.Format("{0}{1}", shipSpritePrefix, (int)ship.Class);
        
        // Buttons based on Relation
        Color redActive = new Color(0.8627451f, 0.1764706f, 0.27450982f, 1f);
        Color purpleActive = new Color(0.47843137f, 0.24313726f, 0.49411765f, 1f);
        
        // A relation with no case below leaves all six buttons exactly as they were.
        switch (ship.Relation)
        {
            // REPAIR and INVENTORY act on gameState.MyShip rather than the captured ship.
            case RelationType.MyShip:  // repair, inventory, info, auction, jettison
                
                // AddOnClickDelegate appends to onClick, and only Hide and OnDisable empty that
                // list.
                button_1_1.Show("REPAIR" , "gen_repair" ).SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => TibProxy.gameState.DoRepair(TibProxy.gameState.MyShip));
                button_1_2.Show("INVENTORY", "gen_gear").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<ItemManagementDialog>(TibProxy.gameState.MyShip, ItemManagementDialog.DisplayMode.Inventory));
                button_1_3.Hide();
                
                

                button_2_1.Show("MY INFO", "gen_scan"  ).SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<ShipDetailsDialog>(ship));
                button_2_2.Show("AUCTION", "gen_auction").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<AuctionHouseDialog>(false));
                button_2_3.Show("JETTISON", "gen_jettison").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<JettisonResourcesDialog>(false));
                break;
            
            case RelationType.Friend: // repair, follow, info, transfer, trade
                
                button_1_1.Show("REPAIR", "gen_repair").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => TibProxy.gameState.DoRepair(ship));                                                                        
                // FOLLOW is a toggle in group 0. Turning it on calls DoFollow(ship) and turning it
                // off calls DoFollow(null). The per-frame handler re-syncs the pressed look to
                // whether MyFollowTarget is this ship, so a follow target changed elsewhere still
                // shows correctly.
                button_1_2.Show("FOLLOW", "gen_follow", true).SetIconColors(purpleActive, purpleActive, purpleActive, Color.clear).InitializeToggleState(0, TibProxy.gameState.MyFollowTarget == ship, () => TibProxy.gameState.DoFollow(ship), () => TibProxy.gameState.DoFollow(null)).SetHandleToggleChange((btn) => { bool isFollowing = TibProxy.gameState.MyFollowTarget == ship; btn.SetToggleState(isFollowing); });
                button_1_3.Hide();

                button_2_1.Show("INFO", "gen_scan").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() =>  DialogManager.ShowDialog<ShipDetailsDialog>(ship));
                button_2_2.Show("TRANSFER", "gen_trade").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(()   => DialogManager.ShowDialog<TransferResourcesDialog>(ship));
                // Closes all dialogs before opening the trade dialog for the ship's player.
                button_2_3.Show("TRADE", "gen_shopping").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(()    => {
                    DialogManager.CloseAllDialogs();
                    DialogManager.ShowDialog<TradeDialog>(ship.Player);
                });
                break;
            
            case RelationType.Enemy:  // attack, follow, repair, info, transfer, trade
                
                // ATTACK works like FOLLOW but tracks MyAttackTarget, and its icon uses redActive
                // for the normal, pressed and hover states.
                button_1_1.Show("ATTACK", "gen_attack", true).SetIconColors(redActive, redActive, redActive, Color.clear).InitializeToggleState(0, TibProxy.gameState.MyAttackTarget == ship, () => TibProxy.gameState.DoAttack(ship), () => TibProxy.gameState.DoAttack(null)).SetHandleToggleChange((btn) => { bool isAttacking = TibProxy.gameState.MyAttackTarget == ship; btn.SetToggleState(isAttacking); });
                button_1_2.Show("FOLLOW", "gen_follow", true).SetIconColors(purpleActive, purpleActive, purpleActive, Color.clear).InitializeToggleState(0, TibProxy.gameState.MyFollowTarget == ship, () => TibProxy.gameState.DoFollow(ship), () => TibProxy.gameState.DoFollow(null)).SetHandleToggleChange((btn) => { bool isFollowing = TibProxy.gameState.MyFollowTarget == ship; btn.SetToggleState(isFollowing); });
                button_1_3.Show("REPAIR", "gen_repair").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => TibProxy.gameState.DoRepair(ship));
              
                button_2_1.Show("INFO", "gen_scan").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<ShipDetailsDialog>(ship));
                button_2_2.Show("TRANSFER", "gen_trade").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<TransferResourcesDialog>(ship));
                button_2_3.Show("TRADE", "gen_shopping").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => {
                    DialogManager.CloseAllDialogs();
                    DialogManager.ShowDialog<TradeDialog>(ship.Player);
                });
                break;
            
            case RelationType.Neutral:    // attack, follow, info, transfer, trade
                
                // Unlike the enemy case, the pressed icon colour here is black, and the pressed or
                // normal state is set once more from MyAttackTarget after initialization.
                button_1_1.Show("ATTACK", "gen_attack", true).SetIconColors(redActive, Color.black, redActive, Color.clear).InitializeToggleState(0, TibProxy.gameState.MyAttackTarget == ship, () => TibProxy.gameState.DoAttack(ship), () => TibProxy.gameState.DoAttack(null)).SetHandleToggleChange((btn) => { bool isAttacking = TibProxy.gameState.MyAttackTarget == ship; btn.SetToggleState(isAttacking); }).SetState(TibProxy.gameState.MyAttackTarget == ship ? Spellbook.Unity.SBUI.SBUIButtonComponent.State.Pressed : Spellbook.Unity.SBUI.SBUIButtonComponent.State.Normal);
                button_1_2.Show("FOLLOW", "gen_follow", true).SetIconColors(purpleActive, purpleActive, purpleActive, Color.clear).InitializeToggleState(0, TibProxy.gameState.MyFollowTarget == ship, () => TibProxy.gameState.DoFollow(ship), () => TibProxy.gameState.DoFollow(null)).SetHandleToggleChange((btn) => { bool isFollowing = TibProxy.gameState.MyFollowTarget == ship; btn.SetToggleState(isFollowing); });
                button_1_3.Hide();

                button_2_1.Show("INFO", "gen_scan").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<ShipDetailsDialog>(ship));
                button_2_2.Show("TRANSFER", "gen_trade").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => DialogManager.ShowDialog<TransferResourcesDialog>(ship));
                button_2_3.Show("TRADE", "gen_shopping").SetIconColors(Color.white, Color.black, Color.white, Color.clear).AddOnClickDelegate(() => {
                    DialogManager.CloseAllDialogs();
                    DialogManager.ShowDialog<TradeDialog>(ship.Player);
                });
                break;
        }
        
        buttonGrid1.Reposition();
        buttonGrid2.Reposition();
    }
    #endregion

    #region Coroutines

    /// <summary>
    /// The nested StartCoroutine yields until PortraitManager's coroutine has finished writing into
    /// portrait, and only then does the log line run.
    /// </summary>
    private System.Collections.IEnumerator LoadPortrait(string playerName)
    {
        yield return StartCoroutine(PortraitManager.Instance.LoadPortrait(playerName, this.portraitSize,
                                                                          this.portrait));
        
        this.LogD("Portrait has been loaded");
    }

    private  void  UnloadPortrait()
    {
        if (portrait.mainTexture == null)
        {
            return;
        }
    }
    #endregion
}

#endregion
/// <summary>
/// An SBUIButton that can also work as a toggle through its required UIToggle, with the setup
/// methods returning the button so calls can chain. In toggle mode, OnPress flips UIToggle.value on
/// release. OnToggleChanged then maps the new value to the pressed or normal state and to the down
/// or up callback, and OnClick is skipped.
/// </summary>
[RequireComponent(typeof(UIToggle))]
public class ActionOverlayDialogButton : SBUIButton
{
    #region Editor

    public  UISprite     icon;
    public  UILabel      label;

    #endregion
    
    private UIToggle                 _toggle;
    /// <summary>
    /// Raised only inside SetToggleState, so value changes made from code update the look without
    /// running the down or up callbacks.
    /// </summary>
    private bool                     _supressOnToggleDelegates;
    private EventDelegate.Callback   _onToggleDown;
    private EventDelegate.Callback   _onToggleUp;
    private System.Action<ActionOverlayDialogButton>  _handleToggleChange;
    /// <summary>
    /// Records the frame of the last change whose callbacks ran. OnToggleChanged and OnPress use it
    /// so a toggle acts at most once per frame.
    /// </summary>
    private int                      _lastFrameToggleChanged;
    /// <summary>
    /// Found in OnInit as the state component whose target is the icon's GameObject. The
    /// iconSpriteName setter and SetIconColors dereference it.
    /// </summary>
    private SBUIButtonComponent      _iconStateComponent;
    /// <summary>
    /// Records the frame of the last InitializeToggleState. Toggle changes raised in that same
    /// frame are ignored, so initializing cannot fire the new callbacks.
    /// </summary>
    private int                      _initFrame;

    #region Accessors & Mutators

     // Text
    public  string      text
    {
        get
        {
            return label ? label.text : string.Empty;
        }
        set
        {
            if (!label)
            {
                return;
            }

            label.text = value;
        }
    }

    // Icon
    public  string      iconSpriteName
    {
        get
        {
            return icon ? icon.spriteName : string.Empty;
        }
        // The same sprite goes into all four state entries so that a change of state never swaps
        // the icon back to an older sprite.
        set
        {
            if (!icon)
            {
                return;
            }

            icon.spriteName                       = value;

            _iconStateComponent.normal.sprite     = value;
            _iconStateComponent.pressed.sprite    = value;
            _iconStateComponent.hover.sprite      = value;
            _iconStateComponent.disabled.sprite   = value;
        }
    }

    // Toggle button state
    public   bool       isSelected
    {
        get
        {
            // Non-toggle buttons read as not selected whatever the UIToggle value is.
            return isToggle && _toggle.value;
        }

        set
        {
            if(!isToggle)
            {
                return;
            }

            _toggle.value   = value;
        }
    }

    /// <summary>
    /// Toggle mode is the UIToggle's enabled flag itself, so disabling that component turns toggle
    /// mode off.
    /// </summary>
    public   bool       isToggle
    {
        get
        {
            return  _toggle.enabled;
        }

        set
        {
            _toggle.enabled   = value;
        }
    }

    // Toggle Button Group
    public   int        toggleGroup
    {
        get
        {
            return    _toggle.group;
        }

        set
        {
            _toggle.group   = value;
        }
    }

    #endregion
    
    #region Methods

    /// <summary>
    /// Hooked to _toggle.onChange in OnInit. An event counts as on only when this button's own
    /// toggle is UIToggle.current and its value is true; every other case counts as off. Both
    /// suppressed branches return before the frame stamp, so only changes whose callbacks ran are
    /// recorded.
    /// </summary>
    private  void     OnToggleChanged()
    {
        if(_lastFrameToggleChanged == Time.frameCount || _initFrame == Time.frameCount)
        {
            return;
        }

        if(UIToggle.current != null && UIToggle.current == _toggle && UIToggle.current.value)
        {
           SetState(SBUIButtonComponent.State.Pressed);
          
          if(_supressOnToggleDelegates)
          {
            return;
          }
          
            if(_onToggleDown != null)
            {
                _onToggleDown();
            }
        }
        else
        {
            SetState(SBUIButtonComponent.State.Normal);
            
            if(_supressOnToggleDelegates)
            {
                  return;
            }

            if(_onToggleUp != null)
            {
                _onToggleUp();
            }
        }
        
        
        
        _lastFrameToggleChanged = Time.frameCount;
    }

    /// <summary>
    /// Colours are given per state in the order normal, pressed, hover, disabled; SetContext always
    /// passes Color.clear for disabled.
    /// </summary>
    public  ActionOverlayDialogButton     SetIconColors(Color normal, Color pressed, Color hover, Color disabled)
    {
        _iconStateComponent.normal.color    = normal;
        _iconStateComponent.pressed.color   = pressed;
        _iconStateComponent.hover.color     = hover;
        _iconStateComponent.disabled.color  = disabled;

        return          this;
    }

    /// <summary>
    /// Update calls the handler every frame while it is set, letting the caller keep the toggle in
    /// step with outside state.
    /// </summary>
    public  ActionOverlayDialogButton    SetHandleToggleChange(Action<ActionOverlayDialogButton> handleToggleChange)
    {
        _handleToggleChange   = handleToggleChange;

        return                this;
    }
    
    public  ActionOverlayDialogButton     AddOnClickDelegate(EventDelegate.Callback onClickCallback)
    {
        EventDelegate.Add(this.onClick, onClickCallback);
        
        return            this;
    }

    /// <summary>
    /// The flag is held around the value write so that any onChange handling only updates the look.
    /// The state is then set directly because the look must match even if onChange did not fire.
    /// </summary>
    public  ActionOverlayDialogButton     SetToggleState(bool selected)
    {        
        _supressOnToggleDelegates      = true;
        _toggle.value = selected;
        
        if (selected)
        {
            SetState(SBUIButtonComponent.State.Pressed);
        }
        else
        {
            SetState(SBUIButtonComponent.State.Normal);
        }
        
        _supressOnToggleDelegates      = false;

        return            this;
    }
    
    /// <summary>
    /// Does nothing unless Show made the button a toggle. Old callbacks are cleared first so the
    /// initial SetToggleState cannot run the previous ship's actions. Then the group and the new
    /// callbacks are set, and the frame is stamped so further changes in this frame are ignored.
    /// Every caller in SetContext passes group 0.
    /// </summary>
    public  ActionOverlayDialogButton     InitializeToggleState(int group, bool selected, EventDelegate.Callback onToggleDown, EventDelegate.Callback onToggleUp)
    {
        if(!isToggle)
        {
            return  this;
        }

        _onToggleDown       = null;
        _onToggleUp         = null;
        
        SetToggleState(selected);
        
        SetState(selected ? SBUIButtonComponent.State.Pressed : SBUIButtonComponent.State.Normal);
        _toggle.group       = group;
        
        
        _onToggleDown       = onToggleDown;
        _onToggleUp         = onToggleUp;

        _initFrame          = Time.frameCount;

        return              this;
    }
    
    public  ActionOverlayDialogButton     Show(string btnLabel, string btnIconName)
    {
        return Show(btnLabel, btnIconName, false);
    }
    
    /// <summary>
    /// Sets the label and icon, switches toggle mode on or off, and then activates the object; the
    /// two-argument overload makes a plain button.
    /// </summary>
    public  ActionOverlayDialogButton     Show(string btnLabel, string btnIconName, bool toggle)
    {
        text                        = btnLabel;
        iconSpriteName              = btnIconName;
        isToggle                    = toggle;

        NGUITools.SetActive(this.gameObject, true);
        return this;
    }
    
    /// <summary>
    /// Deactivating an active object also runs OnDisable, which repeats this cleanup and also
    /// resets the group, toggle mode and icon colours.
    /// </summary>
    public            void    Hide()
    {
        _handleToggleChange   = null;
        _onToggleUp           = null;
        _onToggleDown         = null;
        
        onClick.Clear();
        
        NGUITools.SetActive(this.gameObject, false);
    }
    #endregion

    #region Override Methods

    /// <summary>
    /// Caches the UIToggle, lets it be off with no member of its group on, and hooks
    /// OnToggleChanged. The loop keeps the first state component whose target is the icon object.
    /// </summary>
    protected  override     void        OnInit()
    {
        base.OnInit();
        
        _toggle         = GetComponent<UIToggle>();
        _toggle.optionCanBeNone       = true;
        EventDelegate.Add(_toggle.onChange, OnToggleChanged);

        // Cache the button state component for the icon.
        var iconTarget        = icon.gameObject;
        
        for(var idx = 0; idx < components.Length; idx++)
        {
            if(components[idx].target != iconTarget)
            {
                continue;
            }

            _iconStateComponent = components[idx];
            break;
        }
    }

    /// <summary>
    /// For toggles, press-down only shows the pressed look. Release flips _toggle.value only if no
    /// change was handled this frame and the touch is still over this button. Any other release
    /// reaches base as an unpress, and non-toggle buttons use base behaviour unchanged.
    /// </summary>
    protected  override     void    OnPress(bool isPressed)
    {
        if(isToggle)
        {
            if(isPressed)
            {
                 base.OnPress(true);
            }
            else
            {

              if(_toggle.enabled && _lastFrameToggleChanged != Time.frameCount && this.gameObject == UICamera.currentTouch.current)
              {
                _toggle.value   = !_toggle.value;
                
              }
              else
              {
                base.OnPress(false);
              }
              
            }
        }
        else
        {
            base.OnPress(isPressed);
        }
    }
    
    /// <summary>
    /// Toggle buttons act through OnPress and the UIToggle, so base click handling is skipped for
    /// them.
    /// </summary>
    protected override void OnClick()
    {
      if (this.isToggle) return;
      base.OnClick();
    }

    protected override void OnHover(bool isOver)
    {
      // Current scheme is touch, if it is the user has let go early or has forgot to put their finger back to the screen, we will lose control.
      // The button is in its last state, so user won't have true visible feedback of pressed/released.
      if (UICamera.currentScheme == UICamera.ControlScheme.Touch) return;
      // A selected toggle keeps its pressed look and ignores hover.
      if (isToggle && isSelected) return;
      base.OnHover(isOver);
    }

    private void OnDisable()
    {
      // Whatever we do and however dialog closes, clear on click events, reset toggle group (even if it is zero), release toggles
      // unbind state handlers and remove toggle colours.
      onClick.Clear(); 
      _toggle.group = 0;
      _onToggleUp = null;
      _onToggleDown = null;
      _handleToggleChange = null;
      isToggle = false;
      
      // Clear colours
      SetIconColors(Color.white,Color.white,Color.white,Color.clear);
    }
    
    /// <summary>
    /// Hide and OnDisable null the handler, which stops the per-frame sync.
    /// </summary>
    protected  override   void    Update()
    {
        if(_handleToggleChange == null)
        {
            return;
        }
    
        _handleToggleChange(this);
    }

    #endregion
}
