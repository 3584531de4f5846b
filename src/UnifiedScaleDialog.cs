/*
 * Lets the player adjust four display settings with sliders: overall UI scale, entity list scale,
 * chat font size and event log font size. Each slider value from 0 to 1 maps linearly onto a
 * min–max range. OnShow turns the current setting into a slider position, and the onChange
 * handlers added in OnAwake turn the position back into a value, apply it and update the thumb
 * label. Scale ranges come from AdjustableScale objects found by alias, and font ranges come from
 * inspector fields. Font sizes are also stored in TibProxy.mySettings, and hiding saves all
 * accounts when an account manager exists.
 */
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class UnifiedScaleDialog : DialogBase
{
    public UISlider uiScaleSlider;
    public UILabel uiScaleThumbLabel;
    public UISlider entityListScaleSlider;
    public UILabel entityListScaleThumbLabel;
    public UISlider chatFontSizeSlider;
    public UILabel chatFontSizeThumbLabel;
    public UISlider eventLogFontSizeSlider;
    public UILabel eventLogFontSizeThumbLabel;

    /// <summary>
    /// OnShow overwrites these with the scaler's own range, so values set in the inspector do not
    /// last past showing the dialog.
    /// </summary>
    public float minUiScaleMultiplier;
    public float maxUiScaleMultiplier;

    public float minEntityListScaleMultiplier;
    public float maxEntityListScaleMultiplier;

    /// <summary>
    /// Font sizes map so that slider 0 gives the minimum and slider 1 gives the maximum. The
    /// default values only set where the Default buttons place the slider.
    /// </summary>
    public int defaultChatFontSize;
    public int minChatFontSize;
    public int maxChatFontSize;

    public int defaultEventLogFontSize;
    public int minEventLogFontSize;
    public int maxEventLogFontSize;

    /// <summary>
    /// Passed to AdjustableScale.GetScaler to find the scalers that each slider drives.
    /// </summary>
    public string uiScalerAlias;
    public string entityListScalerAlias;

    private TheInfiniteBlack.Unity.SettingsUI.AdjustableScale _uiScaler;
    private TheInfiniteBlack.Unity.SettingsUI.AdjustableScale _entityListScaler;
    /// <summary>
    /// Cached in OnShow from the ChatDialog and updated by OnChatFontSizeChange.
    /// </summary>
    ChatScrollView _chatScrollView;

    protected override void OnShow()
    {
        base.OnShow();

        // Set up the UI scaler

        _uiScaler = AdjustableScale.GetScaler(uiScalerAlias);

        minUiScaleMultiplier = _uiScaler.min;
        maxUiScaleMultiplier = _uiScaler.max;

        // Inverse of OnUiScaleChange, where scale = min + (max - min) * value; for example, with min
        // 0.5 and max 2, a scale of 1.25 gives a value of 0.5.
        uiScaleSlider.value = (_uiScaler.initialValue - minUiScaleMultiplier) / (maxUiScaleMultiplier - minUiScaleMultiplier);
        uiScaleSlider.ForceUpdate();

        // Set up the entity list scaler

        _entityListScaler = AdjustableScale.GetScaler(entityListScalerAlias);
        // The entity list scaler may be missing. In that case the slider is not positioned, and
        // its handler and Default button do nothing.
        if (_entityListScaler)
        {
            minEntityListScaleMultiplier = _entityListScaler.min;
            maxEntityListScaleMultiplier = _entityListScaler.max;

            entityListScaleSlider.value = (_entityListScaler.initialValue - minEntityListScaleMultiplier) / (maxEntityListScaleMultiplier - minEntityListScaleMultiplier);
            entityListScaleSlider.ForceUpdate();
        }

        ChatDialog chatView = DialogManager.GetDialog<ChatDialog>();
        _chatScrollView = chatView.view;
        // The float casts avoid integer division, which would otherwise give 0 for any size below
        // the maximum. For example, min 10, max 30 and current 16 give 0.3.
        chatFontSizeSlider.value = (float)(_chatScrollView.paragraphFontSize - minChatFontSize) / (float)(maxChatFontSize - minChatFontSize);
        chatFontSizeSlider.ForceUpdate();

        // Uses the same mapping as the chat slider, based on the event log view's current font
        // size.
        eventLogFontSizeSlider.value = (float)(EventLog.Instance.eventLogView.fontSize - minEventLogFontSize) / (float)(maxEventLogFontSize - minEventLogFontSize);
        eventLogFontSizeSlider.ForceUpdate();

    }

    #region Event Handlers

    public void OnUiScaleDefaultClicked()
    {
        // Sets the slider to the position for a scale of 1 when min is 0.5, using the same mapping.
        uiScaleSlider.value = 0.5f / (_uiScaler.max - _uiScaler.min);
    }

    public void OnEntityListScaleDefaultClicked()
    {
        if (!_entityListScaler)
        {
            return;
        }
        // Returns early above when there is no scaler, so the max and min it reads here are never
        // missing.
        entityListScaleSlider.value = 0.5f / (_entityListScaler.max - _entityListScaler.min);
    }

    public void OnChatFontSizeDefaultClicked()
    {
        // For example, default 14, min 10 and max 30 put the slider at 0.2.
        chatFontSizeSlider.value = (float)(defaultChatFontSize - minChatFontSize) / (float)(maxChatFontSize - minChatFontSize);
    }

    public void OnEventLogFontSizeDefaultClicked()
    {
        eventLogFontSizeSlider.value = (float)(defaultEventLogFontSize - minEventLogFontSize) / (float)(maxEventLogFontSize - minEventLogFontSize);
    }

    #endregion

    private void OnUiScaleChange()
    {
        // UIProgressBar.current is the slider raising the change, and any other slider is ignored.
        // The label shows two decimals, so a scale of 1.25 reads "1.25x".
        if (UIProgressBar.current != uiScaleSlider)
        {
            return;
        }

        float uiScale = (this._uiScaler.min + (this._uiScaler.max - this._uiScaler.min) * UIProgressBar.current.value);
        this._uiScaler.UpdateScale(uiScale);
        uiScaleThumbLabel.text = string.Format("{0:n2}x", uiScale);
    }

    private void OnEntityListScaleChange()
    {
        // Also skips when the entity list scaler is missing, the same guard as in OnShow.
        if (UIProgressBar.current != entityListScaleSlider || !_entityListScaler)
        {
            return;
        }

        float entityListScale = (this._entityListScaler.min + (this._entityListScaler.max - this._entityListScaler.min) * UIProgressBar.current.value);
        this._entityListScaler.UpdateScale(entityListScale);
        entityListScaleThumbLabel.text = string.Format("{0:n2}x", entityListScale);
    }

    private void OnChatFontSizeChange()
    {
        if (UIProgressBar.current != chatFontSizeSlider)
        {
            return;
        }

        // The int cast truncates the result. For example, min 10, max 30 and value 0.33 give 16.6,
        // which becomes 16. The size goes to both the live view and the saved settings.
        int fontSize = (int)(minChatFontSize + (maxChatFontSize - minChatFontSize) * UIProgressBar.current.value);
        _chatScrollView.paragraphFontSize = fontSize;
        TibProxy.mySettings.Social.chatFontSize = fontSize;
        chatFontSizeThumbLabel.text = string.Format("{0}", fontSize);
    }

    private void OnEventLogFontSizeChange()
    {
        if (UIProgressBar.current != eventLogFontSizeSlider)
        {
            return;
        }

        // Uses the same truncating mapping as the chat size, applied to the event log view and its
        // setting.
        int fontSize = (int)(minEventLogFontSize + (maxEventLogFontSize - minEventLogFontSize) * UIProgressBar.current.value);
        EventLog.Instance.eventLogView.fontSize = fontSize;
        TibProxy.mySettings.Social.eventLogFontSize = fontSize;
        eventLogFontSizeThumbLabel.text = string.Format("{0}", fontSize);
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Each slider handler is added once here at wake. The OnRegister and OnUnRegister
        // overrides add nothing.
        EventDelegate.Add(uiScaleSlider.onChange, this.OnUiScaleChange);
        EventDelegate.Add(entityListScaleSlider.onChange, this.OnEntityListScaleChange);
        EventDelegate.Add(chatFontSizeSlider.onChange, this.OnChatFontSizeChange);
        EventDelegate.Add(eventLogFontSizeSlider.onChange, this.OnEventLogFontSizeChange);
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Saving on hide keeps the settings changed while the dialog was open. This step is
        // skipped when there is no account manager.
        if (TibProxy.accountManager != null)
        {
            TibProxy.accountManager.SaveAll();
        }
    }

    protected override void OnRegisterEventHandlers()
    {
    }

    protected override void OnUnRegisterEventHandlers()
    {
    }
}
