using UnityEngine;

/// <summary>
/// Class instantiation for script and destruction immediately after start
/// This is to address incoming error when instantiating a prefab.
/// </summary>
[ExecuteInEditMode]
public class BreakPreafabConnection : MonoBehaviour
{
	void Start()
	{
		// Runs in edit mode too; the component removes itself on its first Start.
		DestroyImmediate(this);
	}
}
