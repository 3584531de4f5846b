/*
 * Base for every pooled unit card: it holds the card's widget, title labels and color groups, and
 * turns NGUI presses into click or long-press callbacks. Pooling drives its life cycle. OnSpawned
 * finds the parent scroll view, hides the card and clears its visuals. Update shows the card two
 * frames later and calls UpdateVisuals each frame. OnDespawned clears the callbacks and the press
 * state. A press held past half a second fires onLongPress by itself, a shorter one fires onClick
 * on release, and a drag cancels the press.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UISpriteColorGroupController))]
[RequireComponent(typeof(UIWidgetDepthGroupController))]
public class UnitCardCellBase : MonoBehaviour, IScrollViewCell{ 
    /// <summary>
    /// Seconds, measured with RealTime.time, after which a held press becomes a long press.
    /// </summary>
    const float _longPressDelay = 0.5f;

   
    public UIWidget         widget;
    public UILabel          titleLabel;
    public UILabel          subTitleLabel;
    
    public int              borderColorGroup;
    public int              backgroundColorGroup;
    
    public List<EventDelegate> onClick;
    public List<EventDelegate> onLongPress;
    
    
    private Color           _borderColor = Color.black;
    
    protected int mLastChangedFrameId;
    private bool _cancelPress;
    protected UISpriteColorGroupController     mSpriteColorGroupController;
    protected UIWidgetDepthGroupController     mDepthGroupController;
    
    private bool        _isPressed;
    private float       _pressStart;
    private float       _pressDelta;
    private Color       _backgroundColor = Color.black;
    /// <summary>
    /// Momentum magnitude at or above which a tap only stops the gliding list instead of counting
    /// as a press.
    /// </summary>
    public float        scrollStopThreshold = 0.01f;
    private Vector2     _dragDistance;
    private int         _spawnFrame;
    private UnitCardCellPooledScrollView _scrollView;

    public string titleText {
        get {
            return (titleLabel != null) ? titleLabel.text : string.Empty;
        }
        set {
            if(titleLabel)
                titleLabel.text = value;
        }
    }

    public string subTitleText {
        get {
            return (subTitleLabel != null) ? subTitleLabel.text : string.Empty;
        }
        set {
            if(subTitleLabel)
                subTitleLabel.text = value;
        }
    }

    /// <summary>
    /// Half the widget size: a 200 by 60 card gives (100, 30, 0).
    /// </summary>
    public Vector3 extents {
        get {
            return new Vector3(widget.width/2f, widget.height/2f, 0f);
        }
    }

    /// <summary>
    /// Both color setters skip unchanged colors, so repeated assignments make no SetColor call;
    /// neither color can be read back.
    /// </summary>
    public Color borderColor {
        set{
            if(_borderColor == value) return;
            
            _borderColor = value;
            mSpriteColorGroupController.SetColor(borderColorGroup, _borderColor);
        }
    }
    
    public Color backgroundColor {
        set{
            if(_backgroundColor == value) return;
            
            _backgroundColor = value;
            mSpriteColorGroupController.SetColor(backgroundColorGroup, _backgroundColor);
        }
    }
    
    public int orderId { get; set; }
    
    public int width {
        get { 
            return widget.width;
        }
        set { 
            widget.width = value;
        }
    }

    public int height {
        get { 
            return widget.height;
        }
        set { 
            widget.height = value;
        }
    }

    public virtual void ResetVisuals(){
        titleLabel.text    = string.Empty;
        subTitleLabel.text = string.Empty;
    }

    public virtual void UpdateVisuals(){}

    protected virtual void Awake () {
        mSpriteColorGroupController = GetComponent<UISpriteColorGroupController>();
        mDepthGroupController       = GetComponent<UIWidgetDepthGroupController>();
    }

    /// <summary>
    /// A card spawned on frame 100 stays transparent through frame 101 and shows from frame 102.
    /// </summary>
    void Update () {
        if(Time.frameCount > _spawnFrame + 1){
            widget.alpha = 1f;
        }

        UpdateVisuals();
        // When a held press passes the delay, Update sends a release itself. Its delta is over the
        // limit, so onLongPress fires at that point, and the real release later finds _isPressed
        // false and does nothing.
        if (_isPressed)
        {
            _pressDelta = RealTime.time - _pressStart;
            if (_pressDelta > _longPressDelay)
            {
                OnPress(false);
            }
        }
    }

    void OnPress(bool isDown){
        if(UICamera.currentTouch != null && UICamera.currentTouch.pressed != null) {
            this.LogD("Current Touch Pressed: " + UICamera.currentTouch.pressed.name);
        }

        this.LogD("UnitCardCellBase.OnPress - " + gameObject.name + " isDown: " + isDown);
        
        // A press on a list that is coasting, but not being dragged or scrolled, stops the
        // momentum and marks the press for cancellation, which is handled just below.
        if(isDown && !_cancelPress && !_scrollView.isDragging && !_scrollView.isScrolling){
            if(_scrollView.currentMomentum.magnitude >= scrollStopThreshold){
                _scrollView.currentMomentum = Vector3.zero;
                _cancelPress = true;
            }
        }
        
        // A cancelled press, whether from momentum or from OnDragStart, resets the press state and
        // clears the selection without firing any callback.
        if (_cancelPress)
        {
            _isPressed = false;
            _cancelPress = false;
            _pressStart = float.MinValue;
            
            UICamera.selectedObject = null;
            return;
        }
        
        if (isDown)
        {
            _isPressed = true;
            _pressStart = RealTime.time;
        }
        else if (_isPressed)
        {
            
            if (_pressDelta < _longPressDelay)
            {
                // Callbacks are skipped while more than one finger touches the screen, but the
                // selection is still cleared.
                if(EasyTouch.GetTouchCount() <= 1) EventDelegate.Execute(onClick);
                UICamera.selectedObject = null;
            }
            else
            {
                if(EasyTouch.GetTouchCount() <= 1) EventDelegate.Execute(onLongPress);
                UICamera.selectedObject = null;
            }
            
            _isPressed = false;
            _pressStart = 0;
        }
    }
    
    protected virtual void OnDragStart(){
        _cancelPress = true;
    }

    /// <summary>
    /// The parent scroll view must be found here, because OnPress reads it without checks.
    /// </summary>
    public virtual void OnSpawned(){
        _scrollView = NGUITools.FindInParents<UnitCardCellPooledScrollView>(transform);
        if(!_scrollView) _scrollView = NGUITools.FindInParents<UnitCardCellPooledScrollView>(transform);

        _spawnFrame = Time.frameCount;
        widget.alpha = 0f;
        ResetVisuals();
    }
    
    /// <summary>
    /// Clearing both delegate lists keeps a reused card from running callbacks that were added for
    /// its previous use.
    /// </summary>
    public virtual void OnDespawned(){
        transform.localPosition = Vector3.zero;
        widget.alpha = 0f;
        onClick.Clear();
        onLongPress.Clear();
        
        _pressStart = float.MinValue;
        _pressDelta = float.MinValue;
        _isPressed = false;
        _cancelPress = false;
    }
}
