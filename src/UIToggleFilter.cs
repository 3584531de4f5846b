using UnityEngine;

/// <summary>
/// Carries an initial state and a sort order. Start and Update do nothing.
/// </summary>
public class UIToggleFilter : MonoBehaviour
{
   public bool initialState;
   public int sortOrder;

	// Use this for initialization
	void Start ()
   {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
