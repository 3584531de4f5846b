/*
 * A numbered rank button in the item details rank list that shares an ItemDetailsContext with the
 * other cards. Setting rank fills the label and GameObject name from Util.NUMERALS, and a click
 * stores the rank as the context's selectedRank. Each Update compares that value with this card's
 * rank and colors the border. When the card has just become selected, it scrolls the enclosing
 * UIScrollView found in Start to bring the card into view. dialogContext must be set before the
 * first Update.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class ItemDetailsRankCard : MonoBehaviour {
    public UILabel label;
    public UISprite borderSprite;

    public Color normalBorderColor;
    public Color selectedBorderColor;

    private UIScrollView _scrollView;

    public ItemDetailsContext dialogContext { get; set; } 

    private sbyte _rank;
    public int rank {
        get {
            return _rank;
        }
        set {
            // value is cast to sbyte and indexes Util.NUMERALS, so it must be a valid index there;
            // rank 3 names the card 03- followed by NUMERALS[3].
            _rank = (sbyte)value;
            label.text = Util.NUMERALS[_rank];
            name = string.Format("{0:D2}-{1}", _rank, Util.NUMERALS[_rank]);
        }
    }

    /// <summary>
    /// relativeBounds are the card's bounds in scroll view space, and constraint is the offset that
    /// would fit them inside the clip area. The two tests are the content's top and bottom edges,
    /// shifted by the clip region's y and widened by the clip softness.
    /// </summary>
    private void ScrollToSelected() {
        var relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(_scrollView.transform, transform);
        var constraint = _scrollView.panel.CalculateConstrainOffset(relativeBounds.min, relativeBounds.max);

        var springPanelTest = (_scrollView.panel.baseClipRegion.y + Mathf.Round(_scrollView.bounds.max.y)) + 
            _scrollView.panel.clipSoftness.y;

        var centerPanelTest = (_scrollView.panel.baseClipRegion.y + Mathf.Round(_scrollView.bounds.min.y)) -
            _scrollView.panel.clipSoftness.y;

        // Compares the card's center with the clip region's y: a difference of 5 takes this
        // branch, 0 or -5 takes the next one, and exactly 1 takes neither, so nothing moves.
        if (1.0f < relativeBounds.center.y - _scrollView.panel.finalClipRegion.y) {
            // target is above center
            this.LogD(string.Format("---ABOVE CENTER--- constraint:{0} magnitude: {1}", constraint, constraint.sqrMagnitude));
            
            this.LogD(string.Format("spring panel test: {0}", springPanelTest));

            if (relativeBounds.center.y > springPanelTest) {
                // When the constraint rounds to zero, the card already fits and the panel is not
                // moved.
                if (Mathf.RoundToInt(constraint.y) != 0) {
                    this.LogD(string.Format("-- SPRING PANEL --"));
                    var pos = _scrollView.transform.localPosition + constraint + relativeBounds.center;

                    // Round the positions so they don't end up on the half-pixel
                    pos.x = Mathf.Round(pos.x);
                    pos.y = Mathf.Round(pos.y);

                    SpringPanel.Begin(_scrollView.panel.gameObject, pos, 16.0f);
                }
            }
            else {
                this.LogD(string.Format("-- center on child --"));
                var scrollViewPanelTransform = _scrollView.panel.cachedTransform;
                var corners = _scrollView.panel.worldCorners;
                
                // Corners 0 and 2 are opposite corners of the panel, so their midpoint is its
                // world center; the panel moves back by the card's offset from it in panel space.
                var worldCenter = (corners[2] + corners[0]) * 0.5f;
                var centerPos = scrollViewPanelTransform.InverseTransformPoint(transform.position);
                var centerCenter = scrollViewPanelTransform.InverseTransformPoint(worldCenter);
                var offsetDT = centerPos - centerCenter;

                if (!_scrollView.canMoveHorizontally) {
                    offsetDT.x = 0;
                }

                if (!_scrollView.canMoveVertically) {
                    offsetDT.y = 0;
                }

                offsetDT.z = 0;
                
                
                SpringPanel.Begin(_scrollView.panel.cachedGameObject,                 
                                  scrollViewPanelTransform.localPosition - offsetDT, 16.0f);
            }
        }
        else if (1.0f > relativeBounds.center.y - _scrollView.panel.finalClipRegion.y) {
            // else target. Is BELOW the center
            this.LogD(string.Format("---BELOW CENTER---"));
            
            if (relativeBounds.center.y < centerPanelTest) {
                if (Mathf.RoundToInt(constraint.y) != 0) {
                    this.LogD(string.Format("-- SPRING PANEL --"));
                    var pos = relativeBounds.center - _scrollView.transform.localPosition + constraint;
                    pos.x = 0.0f;

                    // Round the positions so they don't end up on the half-pixel
                    pos.x = Mathf.Round(pos.x);
                    pos.y = Mathf.Round(pos.y);

                    SpringPanel.Begin(_scrollView.panel.gameObject, pos, 16.0f);
                }
            }
            else {
                this.LogD(string.Format("-- center on child --"));
                var scrollViewPanelTransform = _scrollView.panel.cachedTransform;
                var corners = _scrollView.panel.worldCorners;
                
                var worldCenter = (corners[2] + corners[0]) * 0.5f;
                var centerPos = scrollViewPanelTransform.InverseTransformPoint(transform.position);
                var centerCenter = scrollViewPanelTransform.InverseTransformPoint(worldCenter);
                var offsetDT = centerPos - centerCenter;

                if (!_scrollView.canMoveHorizontally) {
                    offsetDT.x = 0;
                }

                if (!_scrollView.canMoveVertically) {
                    offsetDT.y = 0;
                }

                offsetDT.z = 0;
                
                
                SpringPanel.Begin(_scrollView.panel.cachedGameObject,                 
                                  scrollViewPanelTransform.localPosition - offsetDT, 16.0f);
            }
        }
    }

    /// <summary>
    /// Setting selectedRank also stamps the context's lastUpdateFrame, which the rarity cards watch
    /// to reload their icons; the flags make the next Update color and scroll this card.
    /// </summary>
    private void OnClick() {
        dialogContext.selectedRank = _rank;
        _centerOnSelected = true;
        _isSelected = true;

    }

    /// <summary>
    /// _isSelected remembers the last seen selection so Update acts only on changes;
    /// _centerOnSelected is a one-shot scroll request that Update consumes.
    /// </summary>
    private bool _isSelected = false;
    private bool _centerOnSelected = false;
       
    void Start() {
        _scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void Update() {
        // With no rank in the context, such as after the base item is cleared, the border is
        // normal and any pending scroll is dropped.
        if (!dialogContext.hasRank) {
            borderSprite.color = normalBorderColor;
            _isSelected        = false;
            _centerOnSelected  = false;
        }
        else {
            // When selectedRank changes from 4 to 5, card 5 takes this branch and requests a
            // scroll, while card 4 takes the next branch and clears its flags.
            if (!_isSelected &&
                dialogContext.selectedRank == rank) {

                _centerOnSelected = true;
                _isSelected = true;  
            }
            else if (_isSelected &&
                     dialogContext.selectedRank != rank) {

                _isSelected = false;
                _centerOnSelected = false;
            }

            borderSprite.color = _isSelected
                ? selectedBorderColor
                : normalBorderColor;
        }

        if (_centerOnSelected) {
            _centerOnSelected = false;
            ScrollToSelected();
        }
    }
}
