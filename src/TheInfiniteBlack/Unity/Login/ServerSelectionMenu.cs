/*
 * Holds inspector references to a server button prefab and a grid.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.Login
{
    public class ServerSelectionMenu : MonoBehaviour
    {
        public ServerSelectButton prefServerButton;
        public UIGrid buttonRoot;
    }
}
