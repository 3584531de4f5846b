/*
 * Requires an SBUIButton, holds a heading label, and has empty Start and Update.
 */
using UnityEngine;
using Spellbook.Unity.SBUI;

[RequireComponent (typeof(SBUIButton))]
public class SBFoldoutMenu : MonoBehaviour {

	public enum MenuState
	{
		Closed,			// default state
		Open,				// List is open
	}
	
	public UILabel headingText;
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
