using UnityEngine;

/// <summary>
/// Empty component with no tween logic yet.
/// </summary>
public class SBFluxPlayUITween : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
