/*
 * Cards in a scroll view derive from this and implement Refresh.
 */
using UnityEngine;

public abstract class GeneralScrollViewCardBase : MonoBehaviour {
    public abstract void Refresh();
}
