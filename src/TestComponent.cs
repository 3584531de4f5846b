/*
 * Destroys its whole game object on Awake when removeOnAwake is set.
 */
using UnityEngine;

public class TestComponent : MonoBehaviour
{
    public bool removeOnAwake;

    void Awake()
    {
        if (removeOnAwake)
        {
            Destroy(gameObject);
        }
    }
}
