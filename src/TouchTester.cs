/*
 * Debug component that reports NGUI touch and drag activity into optional UI outputs. Awake makes
 * this GameObject UICamera's generic event handler, so OnPress and the drag callbacks also receive
 * events meant for other objects, and it hooks the scroll view's drag-finished callback. Each
 * event refreshes the UICamera touch readout. Unless the selected object is the tester itself, the
 * event is also logged to touchInfoOutput or forwarded to the prototype scroller. Update rewrites
 * the per-touch frame summary and the scroll view or prototype readout every frame.
 */
using UnityEngine;
using System.Text;

public class TouchTester : MonoBehaviour {
	
	public UITextList		touchInfoOutput;
	public UILabel			frameTouchOutput;
	public UILabel			scrollViewInfoOutput;
	public UILabel			uiCameraTouchInfoOutput;
	public UIScrollView		scrollView;
	public CustomScrollViewPrototype prototype;
	
	/// <summary>
	/// These hold Time.frameCount at the last drag start and drag end, and the UICamera readout
	/// shows them.
	/// </summary>
	int						_dragStartFrame;
	int						_dragEndFrame;
	/// <summary>
	/// Built in a touch's Began phase and extended in its Ended phase, so it covers one touch of
	/// the first finger.
	/// </summary>
	StringBuilder			_frameOutput;
	int						_frameMoveCount;

	/// <summary>
	/// The last non-null UICamera.currentTouch, so the readout keeps showing the previous touch
	/// after currentTouch becomes null.
	/// </summary>
	UICamera.MouseOrTouch	_lastTouchData;
	
	public void DumpTouchData()
	{
		touchInfoOutput.Clear();
	}

	void OnPress( bool pressed )
	{
		UpdateUICameraTouchOutput();
		
		// Presses on the tester itself are not forwarded to the prototype.
		if(UICamera.selectedObject == this.gameObject)
			return;
		
		if(prototype)
			prototype.Press(pressed);

	}
	
	void OnDragStart()
	{
		_dragStartFrame = Time.frameCount;
		UpdateUICameraTouchOutput();

		if(UICamera.selectedObject == this.gameObject)
			return;

		if(touchInfoOutput && touchInfoOutput.enabled)
			touchInfoOutput.Add("OnDragStart(): " + Time.frameCount + " - " + UICamera.selectedObject.name);
	}

	void OnDrag( Vector2 delta )
	{
		UpdateUICameraTouchOutput();

		// Dragging the tester itself scrolls the text list instead of being logged.
		if(UICamera.selectedObject == this.gameObject)
		{
			touchInfoOutput.OnDrag(delta);
			return;
		}
		
		if(prototype && prototype.gameObject.activeInHierarchy)
			prototype.Drag();
		
		if(touchInfoOutput && touchInfoOutput.enabled)
			touchInfoOutput.Add("OnDrag(" + Time.frameCount + "): " + delta);

	}
	
	void OnDragEnd()
	{
		_dragEndFrame = Time.frameCount;
		UpdateUICameraTouchOutput();

		if(UICamera.selectedObject == this.gameObject)
			return;

		if(touchInfoOutput && touchInfoOutput.enabled)
			touchInfoOutput.Add("OnDragEnd(): " + Time.frameCount);
	}
	
	public void OnScrollViewDragFinished()
	{
		if( !touchInfoOutput || 
		    !touchInfoOutput.enabled) 
			return;
		
		touchInfoOutput.Add("OnSvDragFinished(): " + Time.frameCount);
		touchInfoOutput.Add("OnSvDragFinished(): " + scrollView.currentMomentum);
	}
	
	void Awake()
	{
		UICamera.genericEventHandler = this.gameObject;
		
		if(scrollView)
		{
			// This replaces, rather than adds to, any onDragFinished handler already set on the
			// scroll view.
			scrollView.onDragFinished = OnScrollViewDragFinished;
		}
	}
	
	void UpdateUICameraTouchOutput()
	{
		if( !uiCameraTouchInfoOutput ||
		    !uiCameraTouchInfoOutput.enabled )
			return;
		
		StringBuilder output = new StringBuilder();
		
		output.AppendLine("UICamera.currentTouch Data");
		output.AppendFormat("Current ID: {0}\n", UICamera.currentTouchID);
		
		if(UICamera.currentTouch != null)
			_lastTouchData = UICamera.currentTouch;
		
		if(_lastTouchData != null)
		{
			output.AppendFormat("DragStart Frame: {0}\n", _dragStartFrame);
			output.AppendFormat("DragEnd Frame: {0}\n", _dragEndFrame);
			output.AppendFormat("Click Time: {0}\n", _lastTouchData.clickTime);
			output.AppendFormat("Position: {0}\n", _lastTouchData.pos);
			output.AppendFormat("Last Position: {0}\n", _lastTouchData.lastPos);
			output.AppendFormat("Delta: {0}\n", _lastTouchData.delta);
			output.AppendFormat("TotDelta: {0}\n", _lastTouchData.totalDelta);
			output.AppendFormat("Press Started: {0}\n", _lastTouchData.pressStarted);
			output.AppendFormat("Touch Began: {0}\n", _lastTouchData.touchBegan);
			output.AppendFormat("Drag Started: {0}", _lastTouchData.dragStarted);
		}
		
		uiCameraTouchInfoOutput.text = output.ToString();
	}
	
	void UpdateFrameOutput()
	{
		// Only the first touch is tracked; with no touches, the last summary stays on screen.
		if(Input.touches.Length == 0)
			return;
		
		if(!frameTouchOutput || !frameTouchOutput.enabled)
			return;
		
		Touch touch = Input.touches[0];

		switch(touch.phase)
		{
			case TouchPhase.Began:
				_frameOutput = new StringBuilder(100);
				_frameMoveCount = 0;
				_frameOutput.AppendFormat("Frame Began: {0}\n", Time.frameCount);
				_frameOutput.AppendFormat("Begin Position: {0}\n", touch.position);
				frameTouchOutput.text = _frameOutput.ToString();
				break;
				
			case TouchPhase.Moved:
				// Moved only increments the count, which is written out on Ended; a touch that
				// moves on 5 frames ends with Touch Move Count: 5.
				_frameMoveCount++;
				frameTouchOutput.text = _frameOutput.ToString();
				break;
				
			case TouchPhase.Ended:
				_frameOutput.AppendFormat("Frame Ended: {0}\n", Time.frameCount);
				_frameOutput.AppendFormat("Touch Move Count: {0}\n", _frameMoveCount);
				_frameOutput.AppendFormat("End Position: {0}\n", touch.position);
				frameTouchOutput.text = _frameOutput.ToString();
				break;
		}
		
	}
	
	void UpdateScrollViewOutput()
	{
		if( !scrollViewInfoOutput ||
		    !scrollViewInfoOutput.enabled )
			return;
		
		StringBuilder output = new StringBuilder();
		UIPanel panel;
		// Falls back to the prototype's data when the scroll view is missing or inactive in the
		// hierarchy.
		if( scrollView &&
		    scrollView.gameObject.activeInHierarchy )
		{
			output.AppendLine("ScrollView Data");
			output.AppendFormat("Momentum: {0}\n", scrollView.currentMomentum);
			output.AppendFormat("Is Dragging: {0}\n", scrollView.isDragging);
			output.AppendLine();
			
			panel = scrollView.GetComponent<UIPanel>();
		}
		else
		{
			output.AppendLine("Prototype Data");
			output.AppendFormat("Bounds: {0}\n", prototype.bounds);
			output.AppendFormat("Current Pos: {0}\n", prototype.currentPos);
			output.AppendFormat("Last Pos: {0}\n", prototype.lastPos);
			output.AppendFormat("Momentum Magnitude: {0}\n", prototype.currentMomentum.magnitude);
			output.AppendFormat("Momentum-Y: {0}\n", prototype.currentMomentum.y);
			output.AppendFormat("Momentum-X: {0}\n", prototype.currentMomentum.x);
			output.AppendFormat("Scroll: {0}\n", prototype.scroll);
			output.AppendLine();
			
			panel = prototype.GetComponent<UIPanel>();
		}
		
		scrollViewInfoOutput.text = output.ToString();
		
	}
	
	/// <summary>
	/// These are the two per-frame readouts; the event-driven readouts refresh only when NGUI sends
	/// events.
	/// </summary>
	void Update()
	{
		UpdateFrameOutput();
		UpdateScrollViewOutput();
	}
}
