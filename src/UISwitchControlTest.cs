using TheInfiniteBlack.Unity.UI;
using UnityEngine;


/// <summary>
/// Ui switch control test.
/// </summary>
public class UISwitchControlTest : MonoBehaviour {
	public  bool            isEnabled   = true;
	public  UISwitchControl testObject;
	public  string          callbackResult;
	public  bool            value;
	private int             _callbackCount;
	
	private bool            _prevValue;
	
	public void OnValueChanged()
	{
		callbackResult = string.Format( "called {0} times", ++_callbackCount );
	}
	
	// Use this for initialization
	protected void Start () {
		// testObject is dereferenced here without the null check Update uses.
		EventDelegate.Add( testObject.onChange, OnValueChanged );
		_prevValue = value;
	}
	
	protected void Update()
	{
		if( testObject != null )
		{
			// Check to see if we need to update one direction or another.
			if( testObject.value != _prevValue )
			{
				_prevValue = testObject.value;
				value = _prevValue;
			}
			else if( value != _prevValue )
			{
				_prevValue         = value;
				testObject.value = value;
			}
			
			// Runs every frame, so the control's active state always follows isEnabled.
			NGUITools.SetActiveSelf( testObject.gameObject, isEnabled );
		}
	}
	
}
