/*
 * Derives from ShowTutorial; its own Awake assigns a forums page url and title.
 */
using UnityEngine;

public class ShowForums : ShowTutorial
{

    // Use this for initialization
    protected new void Awake()
    {
        url = "https://www.gamestudio.example/forum/?cat=2&mobile=1";
        title = "Forums";
    }
}
