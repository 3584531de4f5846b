/*
 * Logs the player off, or quits the application when closeApplication is set outside the editor;
 * NGUI's click message on this object runs it.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    public class TibProxyDisconnect : MonoBehaviour
    {
        public bool closeApplication;
        public bool runOnClick;


        public void Disconnect()
        {
            // Without a TibProxy instance nothing happens, not even quitting.
            if(TibProxy.Instance == null )
            {
                return;
            }
            
            if (closeApplication && !Application.isEditor)
            {
                Application.Quit();
            }
            else
            {
                TibProxy.Instance.Disconnect("User Logoff", true);
            }
        }

        private void OnClick()
        {
            Disconnect();
        }
    }
}
