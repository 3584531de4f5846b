/*
 * Forwards press, drag and scroll input received on a pooled card to the enclosing
 * UnitCardCellPooledScrollView. Each handler does nothing until OnSpawned has found that view, and
 * nothing while this component is inactive.
 */
using UnityEngine;

public class DragUnitCardCellPooledScrollView : MonoBehaviour {
	public 		UnitCardCellPooledScrollView 	scrollView;
	
	void OnPress (bool pressed)
	{
		if (scrollView && NGUITools.GetActive(this))
		{
			scrollView.Press(pressed);
		}
	}

    public void OnSpawned(){
        scrollView = NGUITools.FindInParents<UnitCardCellPooledScrollView>(transform);
        if(!scrollView) scrollView = NGUITools.FindInParents<UnitCardCellPooledScrollView>(transform);
        
        // Once the pooled view is found, any UIDragScrollView on this object is disabled so the
        // same drag is not also forwarded by it.
        if(scrollView != null) {
            var dragScrollView = GetComponent<UIDragScrollView>();
            if(dragScrollView != null) {
                dragScrollView.enabled = false;
            }            
        }
    }
    
    void OnDrag (Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Drag();
        }
    }
    
    void OnScroll (float delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(delta);
        }
    }
}
