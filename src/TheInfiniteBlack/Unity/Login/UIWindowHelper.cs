/*
 * Registers the start panel with UIWindow on Start, and Show calls UIWindow.Close and then
 * UIWindow.Show with the given panel. Each frame it makes the dev-server watermark fully visible
 * or hidden based on TibProxy.UseDevServer.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.Login

{
    public class UIWindowHelper : MonoBehaviour
    {

        public UIPanel startWindow;
        public UIPanel devServerWatermark;

        public void Show(UIPanel window)
        {
            UIWindow.Close();
            UIWindow.Show(window);
        }

        void Start()
        {
            UIWindow.Add(startWindow);
        }

        // Update is called once per frame
        void Update()
        {
            if (TibProxy.UseDevServer)
            {
                devServerWatermark.alpha = 1.0f;
            }
            else
            {
                devServerWatermark.alpha = 0.0f;
            }
        }
    }
}
