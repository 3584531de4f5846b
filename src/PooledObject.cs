using UnityEngine;

/// <summary>
/// Empty component with no pooling logic yet.
/// </summary>
public class PooledObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
