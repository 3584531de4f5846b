/*
 * Flashes the screen corners and background in a color picked by the type of each combat flash
 * event from TibProxy. The handler maps the attack type to one of the inspector colors and passes
 * it to the flashColor setter. That setter recolors both sprite groups through a color-group
 * controller added in Awake, and sets _doFlash. The handler then restarts the alpha tween only if
 * that flag is set, and clears it afterwards. Subscription follows OnEnable and OnDisable. The
 * panel starts fully transparent, so nothing shows until a tween runs.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;

using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(TweenAlpha))]
public class DamageFlash : MonoBehaviour
{
    #region Public Fields
    /// <summary>
    /// id of the tint group for game corners
    /// </summary>
    public int cornerGroupId;

    /// <summary>
    /// id of the tint group for the background
    /// </summary>
    public int backgroundGroupId;

    /// <summary>
    /// an alpha value to apply to the background diffuse color
    /// 
    /// corner color's alpha is determined by the event type, not this member
    /// </summary>
    public float backgroundAlpha;

    #region COMBAT FLASH COLOR VALUES
    /// <summary>
    /// Each color below is used for the matching attack type. A color whose alpha is near zero
    /// turns the flash off for that type instead of showing it.
    /// </summary>
    public Color miss;

    public Color graze;

    public Color hit;

    public Color critical;

    public Color splash;

    public Color repair;

    public Color stun;

    public Color collide;
    public Color deflect;
    public Color ram;
    public Color grapple;
    public Color degrapple;
    #endregion

    /// <summary>
    /// Inspector switch: when set, the next Update replays the alpha tween once with the current
    /// colors, then clears the flag.
    /// </summary>
    public bool test;
    #endregion

    #region Private Fields
    private UIPanel _panel;
    private UISpriteColorGroupController _colorController;
    private bool _eventHandlersRegistered;

    private Color _cornerColor;
    private Color _backgroundColor;
    private bool _doFlash;
    private TweenAlpha _tweener;
    #endregion

    #region Private Properties

    private Color flashColor
    {
        set
        {
            // A near-zero alpha means the event type should not flash, so the colors stay as they
            // are and the handler skips the tween.
            if (Mathf.Approximately(value.a, 0))
            {
                _doFlash = false;
                return;
            }

            _doFlash = true;
            // An unchanged color still flashes; only the color writes are skipped.
            if (value == _cornerColor) { return; }
            
            _cornerColor = value;
            // The background takes the corner's RGB but its own alpha. For example, hit (1, 0, 0,
            // 0.8) with backgroundAlpha 0.3 gives a background of (1, 0, 0, 0.3).
            _backgroundColor = value;
            _backgroundColor.a = backgroundAlpha;

            _colorController.SetColor(cornerGroupId, _cornerColor);
            _colorController.SetColor(backgroundGroupId, _backgroundColor);
        }
    }
    #endregion

    #region Methods

    private void RegisterEventHandlers()
    {
        // Removing first keeps a re-enable from adding the handler twice.
        TibProxy.Instance.onCombatFlashEvent -= TibProxy_onCombatFlashEvent;
        TibProxy.Instance.onCombatFlashEvent += TibProxy_onCombatFlashEvent;
    }

    private void UnregisterEventHandlers()
    {
        TibProxy.Instance.onCombatFlashEvent -= TibProxy_onCombatFlashEvent;
    }

    private void TibProxy_onCombatFlashEvent(object sender, CombatFlashEventArgs e)
    {
        switch (e.AttackType)
        {
            case AttackEventType.Collide:
                flashColor = collide;
                break;
            case AttackEventType.Critical:
                flashColor = critical;
                break;
            case AttackEventType.Deflect:
                flashColor = deflect;
                break;
            case AttackEventType.Degrapple:
                flashColor = degrapple;
                break;
            case AttackEventType.Grapple:
                flashColor = grapple;
                break;
            case AttackEventType.Graze:
                flashColor = graze;
                break;
            case AttackEventType.Hit:
                flashColor = hit;
                break;
            case AttackEventType.Miss:
                flashColor = miss;
                break;
            case AttackEventType.Ram:
                flashColor = ram;
                break;
            case AttackEventType.Repair:
                flashColor = repair;
                break;
            case AttackEventType.Splash:
                flashColor = splash;
                break;
            case AttackEventType.Stun:
                flashColor = stun;
                break;
            default:
                // Attack types not listed above never flash.
                _doFlash = false;
                break;
        }

        if (!_doFlash) { return; }

        // Rewinding before playing makes a flash that arrives mid-tween start over from the
        // beginning.
        _tweener.ResetToBeginning();
        _tweener.PlayForward();
        _doFlash = false;
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _panel = GetComponent<UIPanel>();
        _tweener = GetComponent<TweenAlpha>();
        // Kept disabled so the tween does not run until a flash starts it.
        _tweener.enabled = false;
        // The controller is added at runtime, so each instance owns one for its two groups.
        _colorController = gameObject.AddComponent<UISpriteColorGroupController>();
    }

    private void Start()
    {
        _panel.alpha = 0;
    }

    private void OnEnable()
    {
        RegisterEventHandlers();
    }

    private void OnDisable()
    {
        UnregisterEventHandlers();
    }

    private void Update()
    {
        if (test)
        {
            _tweener.ResetToBeginning();
            _tweener.PlayForward();
            test = false;
        }
    }
    #endregion

}
