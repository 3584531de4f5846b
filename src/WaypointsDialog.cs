/*
 * Waypoint entry dialog: two labels act as X and Y inputs, chosen by their UIToggles, and are
 * filled from an on-screen keypad or the keyboard. OnKeyClicked appends or removes digits in the
 * chosen label, keeps _x and _y in step, and holds each within 1 to MapCollection.Size. Update
 * moves focus from X to Y to the set-course button on Tab or Enter and presses that button on a
 * later Enter. DoSetCourse sets the course only when both values are in range, then hides the
 * dialog.
 */
using System;
using AdvancedInspector;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity;
using UnityEngine;

[AdvancedInspector(InspectDefaultItems = true)]
public class WaypointsDialog : TheInfiniteBlack.Unity.UI.DialogBase
{
	[Inspect(0)]
	public UILabel inputX;
	
	[Inspect(1)]
	public UILabel inputY;
	
	[Inspect(2)]
	public Spellbook.Unity.SBUI.SBUIButton setCourseBtn;
	
	private int _x;
	private int _y;
	private UILabel _selectedInput;
	private UIToggle _toggleX;
	private UIToggle _toggleY;
	private UIToggle _toggleSetCourse;
	/// <summary>
	/// Holds the set-course button while keyboard focus is on it, so Update keeps it hovered and a
	/// later Enter can run DoSetCourse.
	/// </summary>
	private GameObject _hovered;

	public WaypointsDialog()
	{
	}

	#region Overriden methods

	protected override void OnRegisterEventHandlers()
	{
	}

	protected override void OnUnRegisterEventHandlers()
	{
	}

	#endregion
	
	public void DoSetCourse()
	{
		this.LogD(string.Format("Int values: [{0},{1}]", _x, _y));
		if (TibProxy.gameState == null)
			return;
		
		// An out-of-range pair, including the 0 left by an empty input, leaves the dialog open.
		if (0 < _x && _x <= MapCollection.Size && 0 < _y && _y <= MapCollection.Size)
		{
			TibProxy.gameState.Course.Set(_x, _y);
			Hide();
		}
	}
	
	public void DoCancel()
	{
		if (TibProxy.gameState == null)
			return;
		
		Hide();
	}
	
	public void OnSelectedInputChanged()
	{
		if (UIToggle.current != _toggleSetCourse)
			_hovered = null;
		
		this.LogD(UIToggle.current.name + ' ' + UIToggle.current.value);
	}
	
	public void OnKeypad_0()
	{
		OnKeyClicked(KeyCode.Keypad0);
	}
	
	public void OnKeypad_1()
	{
		OnKeyClicked(KeyCode.Keypad1);
	}
	
	public void OnKeypad_2()
	{
		OnKeyClicked(KeyCode.Keypad2);
	}
	
	public void OnKeypad_3()
	{
		OnKeyClicked(KeyCode.Keypad3);
	}
	
	public void OnKeypad_4()
	{
		OnKeyClicked(KeyCode.Keypad4);
	}
	
	public void OnKeypad_5()
	{
		OnKeyClicked(KeyCode.Keypad5);
	}
	
	public void OnKeypad_6()
	{
		OnKeyClicked(KeyCode.Keypad6);
	}
	
	public void OnKeypad_7()
	{
		OnKeyClicked(KeyCode.Keypad7);
	}
	
	public void OnKeypad_8()
	{
		OnKeyClicked(KeyCode.Keypad8);
	}
	
	public void OnKeypad_9()
	{
		OnKeyClicked(KeyCode.Keypad9);
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
		_toggleX = inputX.GetComponent<UIToggle>();
		_toggleY = inputY.GetComponent<UIToggle>();
		_toggleSetCourse = setCourseBtn.GetComponent<UIToggle>();
	}
	
	protected override void OnShow()
	{
		base.OnShow();
		_x = _y = 0;
		_hovered = null;
		inputX.text = inputY.text = string.Empty;
		// Focus always starts on the X input.
		_toggleX.value = true;
	}
	
	protected override void OnHide ()
	{
		base.OnHide();
		_x = _y = 0;
	}
	
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Tab) || Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Return))
		{
			if (_toggleX.value)
			{
				_toggleY.value = true;
			}
			else if (_toggleY.value)
			{
				_toggleSetCourse.value = true;
				_hovered = setCourseBtn.gameObject;
				UICamera.selectedObject = setCourseBtn.gameObject;
			}
			else if (Input.GetKeyUp(KeyCode.Tab))
			{
				_toggleX.value = true;
				_hovered = null;
			}
			else if (_hovered == setCourseBtn.gameObject)
			{
				DoSetCourse();
			}
			
			return;
		}
		
		// The button stays hovered only while it is both toggled on and the selected object; any
		// other selection drops the keyboard hover.
		if (_toggleSetCourse.value && UICamera.selectedObject == _hovered)
		{
			UICamera.hoveredObject = _hovered;
		}
		else
		{
			_hovered = null;
		}
	
		if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
		{
			OnKeyClicked(KeyCode.Backspace);
		}
	}
	
	private void OnKeyClicked(KeyCode keyCode)
	{
		if (_toggleX.value)
		{
			_selectedInput = inputX;
		}
		else if (_toggleY.value)
		{
			_selectedInput = inputY;
		}
		else
		{
			return;
		}
		
		var number = string.Empty;
		int coordinate;
		switch(keyCode)
		{
		case KeyCode.Backspace:
		case KeyCode.Delete:
			// Keeps only the first character: "123" becomes "1" and "45" becomes "4", while a
			// single character clears to empty with a coordinate of 0.
			if (1 < _selectedInput.text.Length)
			{
				_selectedInput.text = _selectedInput.text[0].ToString().Trim();
				if (!int.TryParse(_selectedInput.text, out coordinate))
					coordinate = 0;
			}
			else
			{
				_selectedInput.text = string.Empty;
				coordinate = 0;
			}
			
			if (_selectedInput == inputX)
			{
				_x = coordinate;
			}
			else
			{
				_y = coordinate;
			}
			
			return;
		case KeyCode.Keypad0:
			number = "0";
			break;
		case KeyCode.Keypad1:
			number = "1";
			break;
		case KeyCode.Keypad2:
			number = "2";
			break;
		case KeyCode.Keypad3:
			number = "3";
			break;
		case KeyCode.Keypad4:
			number = "4";
			break;
		case KeyCode.Keypad5:
			number = "5";
			break;
		case KeyCode.Keypad6:
			number = "6";
			break;
		case KeyCode.Keypad7:
			number = "7";
			break;
		case KeyCode.Keypad8:
			number = "8";
			break;
		case KeyCode.Keypad9:
			number = "9";
			break;
		default: break;
		}
		
		// Digits append to the current text: typing 5 after "12" tries 125, and if that is above
		// MapCollection.Size the entry restarts as "5". A lone 0 fails the range check and shows
		// as "0", and a digit typed next replaces it, since "05" parses to 5.
		var numberText = _selectedInput.text.Trim() + number;
		if (!int.TryParse(numberText, out coordinate))
			return;
		
		if (0 < coordinate && coordinate <= MapCollection.Size)
		{
			_selectedInput.text = coordinate.ToString();
		}
		else if (int.TryParse(number, out coordinate))
		{
			_selectedInput.text = coordinate.ToString();
		}
		else
		{
			coordinate = 0;
			_selectedInput.text = "0";
		}
		
		// Keeps the stored coordinate in step with the label just changed.
		if (_selectedInput == inputX)
		{
			_x = coordinate;
		}
		else
		{
			_y = coordinate;
		}
	}
}
