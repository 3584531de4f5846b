/*
 * Awake assigns a tutorial page url and title to the inherited OpenWebView fields.
 */
using UnityEngine;

public class ShowTutorial : OpenWebView
{
    // Use this for initialization
    protected void Awake()
    {
        url = "http://www.gamestudio.example/tib/tutorial.php?mobile=1";
        title = "Tutorial";
    }

}
