/*
 * Runs the chat panel. After a login it builds seven shared channels keyed by ChatType name, each
 * with a display filter taken from the social settings. From then on it feeds each game event to
 * every shared channel whose filter shows it, passes private chat to privateChannels, and prunes
 * each channel. The Show… tab handlers switch currentChannel by key; its setter rebinds the scroll
 * view, font size and input prompt, and each handler also picks a matching player directory index.
 * Submitted input goes to the game state as private or channel chat, and before any login
 * ShowSession finds no key and leaves the current channel unchanged.
 */
using System;
using System.Collections.Generic;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class ChatDialog : DialogBase
{
    public GameObject chatHelpRoot;
    public UIWidget chatClientRoot;
    public UIChatInput chatInput;
    public ChatScrollView view;
    public PrivateChatChannelManager privateChannels;
    public PlayerDirectory playerDirectory;

    public GameObject sideMenuRoot;
    public UIWidget chatViewRoot;

    public Transform prefParagraph;
    public Transform prefPrivateChannelTab;
	
    /// <summary>
    /// These limits are copied into each shared channel when it is created, so later inspector
    /// edits don't reach channels that already exist.
    /// </summary>
    public int chatChannelMaxSize = 1000;
    public int chatChannelPruneSize = 100;

    /// <summary>
    /// Holds the chat view's right anchor offset while the side menu is hidden, so it can be
    /// restored when the menu is shown again.
    /// </summary>
    int _chatRightAnchorDefault;
    ChatChannel _currentChannel;
    /// <summary>
    /// Shared channels keyed by ChatType.ToString(), e.g. "Sector". The login handler fills them,
    /// and ShowSession looks them up.
    /// </summary>
    readonly Dictionary<string, ChatChannel> _commonChatChannels = new Dictionary<string, ChatChannel>();

    /// <summary>
    /// Starts true, so the first toggle hides the menu.
    /// </summary>
    bool _sideMenuVisible = true;

    public void OpenScaleDialogAsPopup()
    {
        var dialog = DialogManager.GetDialog<UnifiedScaleDialog>();
        dialog.ShowOnTop();
    }

    public void OnToggleSideMenu()
    {
        // The default anchor is read just before hiding, so the value restored later is the one in
        // use at that moment. The view's bounds are then invalidated so scrolling follows the new
        // width.
        if (_sideMenuVisible)
        {
            _chatRightAnchorDefault = chatViewRoot.rightAnchor.absolute;
            sideMenuRoot.SetActive(false);
            chatViewRoot.rightAnchor.absolute = -6;
            chatViewRoot.UpdateAnchors();
            view.InvalidateBounds();
            _sideMenuVisible = false;
            // Clears NGUI's selected object after the layout change.
            UICamera.selectedObject = null;
        }
        else
        {
            sideMenuRoot.SetActive(true);
            chatViewRoot.rightAnchor.absolute = _chatRightAnchorDefault;
            chatViewRoot.UpdateAnchors();
            view.InvalidateBounds();
            _sideMenuVisible = true;
            UICamera.selectedObject = null;
        }
    }

    public void OnReplyButtonPressed()
    {
        // A null or empty name means nobody to reply to, and the button then does nothing.
        var player = TibProxy.gameState.GetNextReply();
        if (string.IsNullOrEmpty(player))
        {
            return;
        }

        // The "/name " form a private line needs, as a directory tap gives.
        BeginMessageInput(player);
    }

    /// <summary>
    /// Each tab shows its channel and then a directory index. Universe, Server, Market and Events
    /// all use the online players index.
    /// </summary>
    public void ShowUniverseChat()
    {
        ShowSession(ChatType.Universe.ToString());
        playerDirectory.ShowOnlinePlayersIndex();
    }

    public void ShowServerChat()
    {
        ShowSession(ChatType.Server.ToString());
        playerDirectory.ShowOnlinePlayersIndex();
    }

    public void ShowSectorChat()
    {
        ShowSession(ChatType.Sector.ToString());    
        playerDirectory.ShowSectorIndex();
    }

    public void ShowCorpChat()
    {
        ShowSession(ChatType.Corp.ToString());
        playerDirectory.ShowCorpIndex();
    }

    public void ShowAllianceChat()
    {
        ShowSession(ChatType.Alliance.ToString());
        playerDirectory.ShowAllianceIndex();
    }

    public void ShowMarketChat()
    {
        ShowSession(ChatType.Market.ToString());
        playerDirectory.ShowOnlinePlayersIndex();
    }

    public void ShowEventsChat()
    {
        ShowSession(ChatType.Event.ToString());
        playerDirectory.ShowOnlinePlayersIndex();
    }

    /// <summary>
    /// The setter needs a non-null channel. It binds the view to the channel's paragraphs,
    /// reapplies the view's font size, and shows the channel address as the input's default text,
    /// which is empty for Events.
    /// </summary>
    public ChatChannel currentChannel
    {
        get
        {
            return _currentChannel;
        }
        set
        {
            _currentChannel = value;
            view.data = value.paragraphs;
            view.UpdateFontSize();
            chatInput.defaultText = value.channelAddress;
        }
    }

    [ContextMenu("ShowChatHelp")]
    public void ShowChatHelp()
    {
        // Fades the chat client out by alpha instead of deactivating it, and shows the help
        // overlay over it.
        chatClientRoot.alpha = 0.0f;
        chatHelpRoot.SetActive(true);
    }

    [ContextMenu("HideChatHelp")]
    public void HideChatHelp()
    {
        chatHelpRoot.SetActive(false);
        chatClientRoot.alpha = 1.0f;
    }

    /// <summary>
    /// A background tap first closes the help overlay if it is open. Only a tap while help is
    /// closed hides the dialog.
    /// </summary>
    public void BackgroundColliderOnClick()
    {
		if(chatHelpRoot.activeSelf)
		{
			HideChatHelp();
		} 
		else
		{
			Hide();
		}
    }

    public void BeginMessageInput(string to)
    {
        // e.g. to = "Pilot" starts the input as "/Pilot ".
        chatInput.BeginMessageTo(string.Format("/{0} ", to));
    }

    public void BeginMessageInput()
    {
        chatInput.BeginMessageTo();
    }

    public void OnInputSubmit() 
    {
        // Without a game state nothing is sent and the typed text stays in the input.
        if(TibProxy.gameState == null)
            return;

        var message = chatInput.value; 
        if (message.Length == 0)
            return;

        // OnShow selects a channel when none is, so one is selected here.
        if (currentChannel.isPrivate)
        {
            TibProxy.gameState.DoPrivateChat(message, currentChannel.channelAddress);
        }
        else
        {
            // A line typed on the Events tab goes out as Sector chat.
            TibProxy.gameState.DoChat(message,
                                      currentChannel.chatType == ChatType.Event
                                          ? ChatType.Sector
                                          : currentChannel.chatType);
        }

        // The input is cleared only after the send call returns.
        chatInput.value = string.Empty;
    }

    /// <summary>
    /// Unknown keys, including every key before a login, leave the current channel unchanged.
    /// </summary>
    void ShowSession(string channelKey)
    {
        if (!_commonChatChannels.ContainsKey(channelKey))
        {
            return;
        }

        currentChannel = _commonChatChannels[channelKey];
    }

    /// <summary>
    /// Handlers are wired in OnAwake instead, and removed in OnUnRegisterEventHandlers.
    /// </summary>
    protected override void OnRegisterEventHandlers()
    {
    }

    protected override void OnUnRegisterEventHandlers() 
    {
        this.LogD("ChatDialog - cleaning up registered events");
        // Each event source is checked for null before handlers are removed from it.
        if (TibProxy.Instance != null)
        {
            TibProxy.Instance.onLoginSuccessEvent -= TibProxy_onLoginSuccessEvent;
            TibProxy.Instance.onGameEvent -= TibProxy_onGameEvent;
            TibProxy.Instance.onDisconnectEvent -= TibProxy_onDisconnectEvent;
        }

        if (TibProxy.accountManager != null)
        {
            TibProxy.accountManager.onSettingsUpdatedEvent -= TibProxy_AccountManager_onSettingsUpdatedEvent;
        }
    }

    protected override void OnShow() 
    {
        UICamera.selectedObject = null;
        chatHelpRoot.SetActive(false);
        chatClientRoot.alpha = 1.0f;
        // The Universe tab is the one selected first.
        if (_currentChannel == null)
        {
            ShowUniverseChat();
        }
    }

    protected override void OnHide() 
    {
        if (string.IsNullOrEmpty(chatInput.value))
        {
            chatInput.value = string.Empty;
        }
    }

    protected override void OnAwake() 
    {
        // Each handler is removed before it is added, so running this again leaves one
        // subscription per event rather than a duplicate.
        TibProxy.Instance.onLoginSuccessEvent -= TibProxy_onLoginSuccessEvent;
        TibProxy.Instance.onLoginSuccessEvent += TibProxy_onLoginSuccessEvent;
        
        TibProxy.Instance.onGameEvent -= TibProxy_onGameEvent;
        TibProxy.Instance.onGameEvent += TibProxy_onGameEvent;

        TibProxy.Instance.onDisconnectEvent -= TibProxy_onDisconnectEvent;
        TibProxy.Instance.onDisconnectEvent += TibProxy_onDisconnectEvent;

        TibProxy.accountManager.onSettingsUpdatedEvent -= TibProxy_AccountManager_onSettingsUpdatedEvent;
        TibProxy.accountManager.onSettingsUpdatedEvent += TibProxy_AccountManager_onSettingsUpdatedEvent;
    }

    void TibProxy_AccountManager_onSettingsUpdatedEvent(object sender, SettingsUpdatedEventEventArgs e)
    {
    }

    void AddStandardChatChannel(ChatType type, int sortOrder, GameEventsFilter filter)
    {
        var key = type.ToString();
        // A second call for the same type returns early, so a repeated login keeps the existing
        // channel and its paragraphs.
        if(_commonChatChannels.ContainsKey(key))
        {
            return;
        }

        var channel = new ChatChannel(type, key, sortOrder, prefParagraph, filter, view); 
        if (type == ChatType.Event)
        {
            // With an empty address the Events tab shows no default text in the input.
            channel.channelAddress = string.Empty;
        }
        channel.maxSize = chatChannelMaxSize;
        channel.pruneSize = chatChannelPruneSize;
        _commonChatChannels.Add(key, channel);
    }

    void ProcessGameEvent(GameEventArgs e)
    {
    	// One event can land on several tabs, since every shared, non-private channel whose filter
    	// shows it gets a copy. Private chat is then also handed to privateChannels.
    	foreach (var channel in _commonChatChannels.Values)
        {
            if (channel.isPrivate || channel.filter == null)
                continue;

            if (!e.IsVisible(channel.filter))
                continue;

            channel.AddParagraph(e);
        }

        var chatEvent = e as ChatEventArgs;
        if (e.EventType != GameEventType.Chat || chatEvent == null || chatEvent.Type != ChatType.Private)
        {
            return;
        }

        privateChannels.ProcessPrivateChatEvent(chatEvent);
    }

    private void TibProxy_onLoginSuccessEvent(object sender, LoginSuccessEventArgs e)
    {
        // The font size is set before the channels are built.
        view.paragraphFontSize = TibProxy.mySettings.Social.chatFontSize;

        // Sort orders 1 to 7 follow the order of these calls.
        AddStandardChatChannel(ChatType.Universe, 1, TibProxy.mySettings.Social.UniverseChat);
        AddStandardChatChannel(ChatType.Server, 2, TibProxy.mySettings.Social.ServerChat);
        AddStandardChatChannel(ChatType.Sector, 3, TibProxy.mySettings.Social.SectorChat);
        AddStandardChatChannel(ChatType.Corp, 4, TibProxy.mySettings.Social.CorpChat);
        AddStandardChatChannel(ChatType.Alliance, 5, TibProxy.mySettings.Social.AllianceChat);
        AddStandardChatChannel(ChatType.Market, 6, TibProxy.mySettings.Social.MarketChat);
        AddStandardChatChannel(ChatType.Event, 7, TibProxy.mySettings.Social.EventsChat);
    }

    void TibProxy_onDisconnectEvent(object sender, DisconnectEventArgs e)
    {
    }

    void TibProxy_onGameEvent(object sender, GameEventArgs e)
    {
        ProcessGameEvent(e);

        // Pruning runs after every event, so each channel's size is checked against its maxSize
        // once per event.
        foreach(var channel in _commonChatChannels.Values)
        {
            channel.PruneHistory();
        }
    }
}
