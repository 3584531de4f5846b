/*
 * Draws the card for units that have hull. The border colour comes from the relation, the
 * background from the unit's state, and the hull number is coloured by the percentage left. It
 * also shows grapple, stun and target icons, an attack cooldown, and a fading flash when hull
 * rises or falls between updates. Callers set the public properties and then call UpdateVisuals,
 * which compares hull with the value from the previous update to choose between the heal and hit
 * flash. OnSpawned marks the cell as new, so the first update after a spawn takes the current hull
 * as a baseline instead of flashing.
 */
using System.Linq;
using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

public class CombatUnitCardCell: UnitCardCellBase
{
    public UISprite grappleIcon = null;
    public UISprite stunnedIcon = null;
    public UISprite attackTargetIcon = null;
    public UISprite dmgFlash = null;
    public UILabel hullLabel = null;
    public UILabel attackTimerLabel = null;
	
	public Color selfBorder;
	public Color allyBorder;
	public Color neutralBorder;
	public Color enemyBorder;

    public Color normalBackground;
    public Color followTargetBackground;
    public Color attackTargetBackground;
    public Color grappledBackground;
    public Color stunnedBackground;
	
	readonly Color _hullYellow = new Color(1.0f, 1.0f, 0.0f);
	readonly Color _hullOrange = new Color(1.0f, 0.68f, 0.0f);
	readonly Color _hullRed = new Color(1.0f, 0.0f, 0.0f);
	
    public string dmgFlashHealIcon;
    public string dmgFlashHitIcon;
    public Color dmgFlashHitColor;
    public Color dmgFlashHealColor;
    public float dmgFlashDuration = 0.1f;
	
	/// <summary>
	/// Hull as of the last UpdateVisuals. Comparing against it is what detects damage or healing.
	/// </summary>
	float _prevHull = 0.0f;
	float _flashHideTime = 0.0f;
	/// <summary>
	/// Set by OnSpawned and cleared by the first UpdateVisuals, so a reused cell does not flash for
	/// the jump from its previous unit's hull.
	/// </summary>
	bool _newlySpawned = false;
	TweenAlpha _dmgFlashTweener;
	
    public float hull { get; set; }
	public float maxHull { get; set; }
	public float cooldownRemaining { get; set; }
	public string attackTimerLabelText { 
		get { 
			return attackTimerLabel != null ? attackTimerLabel.text : string.Empty; 
		} 
		set {
            if (attackTimerLabel != null) {
			    attackTimerLabel.text = value;
            }
        } 
	}

    public bool isFollowTarget { get; set; }
    public bool isAttackTarget { get; set; }
    public bool isGrappled { get; set; }
	public bool isStunned { get; set; }
	public RelationType relationType { get; set; }

    /// <summary>
    /// Restores the state flags to their defaults, with Neutral as the relation. The colours and
    /// icons only follow once UpdateVisuals runs.
    /// </summary>
    public override void ResetVisuals()
	{
        backgroundColor = normalBackground;
        isFollowTarget = false;
        isAttackTarget = false;
        isGrappled = false;
        isStunned = false;
        relationType = RelationType.Neutral;
	}

    public override void UpdateVisuals()
    {
        base.UpdateVisuals();

    	if (_newlySpawned) {
            _prevHull = hull;
            _newlySpawned = false;
        }
		
        if (null != grappleIcon) {
            grappleIcon.gameObject.SetActive(isGrappled);
        }
        if (null != stunnedIcon) {
            stunnedIcon.gameObject.SetActive(isStunned);
        }

        attackTargetIcon.enabled = isAttackTarget;

        // The timer appears only for the attack target and only while more than 0.01 remains. It
        // uses one decimal place, so 2.36 displays as "2.4".
        attackTimerLabel.enabled = isAttackTarget && cooldownRemaining > 0.01f;
        if (attackTimerLabel.enabled) {
            attackTimerLabel.text = string.Format("{0:n1}", cooldownRemaining);
        }

        UpdateDmgFlash();
        SetBorderColor();
        SetBackgroundColor();
		SetHullTextColor();
    }
	
	public override void OnSpawned()
	{
		base.OnSpawned();

        if (dmgFlash != null) {
            dmgFlash.alpha = 0.0f;
        }
        _newlySpawned = true;
	}
	
	/// <summary>
	/// The tween fades dmgFlash from alpha 1 to 0 over one second. It stays disabled until
	/// UpdateDmgFlash plays it. The object gets the tween here, so dmgFlash must be assigned before
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
        _dmgFlashTweener = dmgFlash.gameObject.AddComponent<TweenAlpha>();
        _dmgFlashTweener.enabled = false;
        _dmgFlashTweener.duration = 1.0f;
        _dmgFlashTweener.from = 1.0f;
        _dmgFlashTweener.to = 0.0f;
	}

	private void UpdateDmgFlash() {
        if (dmgFlash == null) {
            return;
        }

        // Equal hull values leave any running flash alone. Either change restarts the fade from
        // full opacity.
        if (_prevHull < hull) {
            dmgFlash.color = dmgFlashHealColor;
            dmgFlash.spriteName = dmgFlashHealIcon;
            _dmgFlashTweener.ResetToBeginning();
            _dmgFlashTweener.PlayForward();
        }
        else if (_prevHull > hull) {
            dmgFlash.color = dmgFlashHitColor;
            dmgFlash.spriteName = dmgFlashHitIcon;
            _dmgFlashTweener.ResetToBeginning();
            _dmgFlashTweener.PlayForward();
        }
        _prevHull = hull;
	}
		
	private void SetHullTextColor()
	{
		// For example, hull 450 and maxHull 1000 give 45%, which falls into the orange band. With
		// maxHull 0, positive hull divides to infinity and shows white, while 0/0 is NaN and fails
		// every comparison, so it shows red.
		float percent = 100.0f * (hull / maxHull);
		
		if (percent >= 90.0f) {
			hullLabel.color = Color.white;
		}
		else if (percent >= 50.0f) {
			hullLabel.color = _hullYellow;
		}
		else if (percent >= 20.0f) {
			hullLabel.color = _hullOrange;
		}
		else {
			hullLabel.color = _hullRed;
		}

        // Rounded to a whole number with group separators in the current culture, so 1234.6
        // becomes "1,235".
        hullLabel.text = string.Format("{0:n0}", hull);
	}
	
	private void SetBorderColor() {
		// Any relation not listed falls back to the neutral border.
		switch (relationType) {
		case RelationType.Ally:
			borderColor = allyBorder;
			break;
		case RelationType.Neutral:
			borderColor = neutralBorder;
			break;
		case RelationType.Enemy:
			borderColor = enemyBorder;
			break;
		case RelationType.Self:
			borderColor = selfBorder;
			break;
		default:
			borderColor = neutralBorder;
			break;
		}
    }

    private void SetBackgroundColor() {
        // Priority order is grappled, then stunned, then follow target, then attack target. A
        // grappled attack target shows only the grappled background.
        if (isGrappled) { 
            backgroundColor = grappledBackground; 
        } else if (isStunned) {
            backgroundColor = stunnedBackground;
		} else if (isFollowTarget) { 
            backgroundColor = followTargetBackground; 
        } else if (isAttackTarget) {
            backgroundColor = attackTargetBackground;
        } else {
            backgroundColor = normalBackground; 
        }
    }
}
