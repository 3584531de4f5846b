/*
 * Hides the target objects when the component starts, then shows them again after a delay. The
 * delay is one of three kinds, checked in this order: end of the current frame, a number of
 * seconds, or a number of frames. The first two run inside the Start coroutine. The frame delay is
 * handled by Update polling against a frame number that Start sets. A disconnect event hides the
 * targets again.
 */
using System.Collections;
using TheInfiniteBlack.Library.Client.Events;
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    public class ActivateAfterDelay : MonoBehaviour
    {
        public GameObject[] targets;

        public bool endOfFrame = false;
        public int delaySeconds = 0;
        public int delayFrames = 0;

        // No frame is reached before Start sets it, so the seconds and end-of-frame modes are
        // left to their coroutine.
        private int _enableFrame = int.MaxValue;

        IEnumerator Start()
        {
            // Removing the handler before adding it keeps it from being subscribed twice.
            TibProxy.Instance.onDisconnectEvent -= Instance_onDisconnectEvent;
            TibProxy.Instance.onDisconnectEvent += Instance_onDisconnectEvent;

            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SetActive(false);
            }

            if (endOfFrame)
            {
                yield return new WaitForEndOfFrame();

                for (int i = 0; i < targets.Length; i++)
                {
                    targets[i].SetActive(true);
                }

                enabled = false;
            }
            else if (delaySeconds > 0)
            {
                yield return new WaitForSeconds(delaySeconds);

                for (int i = 0; i < targets.Length; i++)
                {
                    targets[i].SetActive(true);
                }

                enabled = false;
            }
            else
            {
                // Example: if Start runs on frame 100 with delayFrames 3, Update shows the targets
                // on frame 103. With delayFrames 0, it shows them on the first Update.
                _enableFrame = Time.frameCount + delayFrames;
            }
        }

        /// <summary>
        /// The handler stays subscribed after the component disables itself, so a disconnect hides
        /// the targets again even after they were shown.
        /// </summary>
        void Instance_onDisconnectEvent(object sender, DisconnectEventArgs e)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SetActive(false);
            }
        }

        void Update()
        {
            // Waits until the frame Start picked.
            if (Time.frameCount < _enableFrame)
            {
                return;
            }

            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].SetActive(true);
            }

            enabled = false;
        }

        void OnDestroy()
        {
            TibProxy.Instance.onDisconnectEvent -= Instance_onDisconnectEvent;
        }
    }
}
