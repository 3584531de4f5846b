/*
 * Base component holding a url and title; its virtual Show does nothing.
 */
using UnityEngine;

public class OpenWebView : MonoBehaviour
{
    public string url;

    public string title;

    public virtual void Show()
    {

    }

}
