using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    /// <summary>
    /// An object inactive at Awake stays scene-bound.
    /// </summary>
    private void Awake()
    {
        // Only dont destroy if the game object is active
        if (gameObject.activeSelf)
            DontDestroyOnLoad(gameObject);
    }
}
