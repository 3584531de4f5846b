/*
 * Fills a help label from a web file. On the first enable it shows defaultMessage centred and
 * keeps requesting the file until the returned text is non-empty. It then switches to left
 * alignment, waits a frame and the end of a frame, sets the text and resets the scroll position.
 * Later enables only reset the scroll position.
 */
using System.Collections;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class ChatHelpOverlay : MonoBehaviour
{
    public UIScrollView contentScrollView;
    public UILabel content;
    public string webfileKey;
    public string defaultMessage;

    private bool _contentIsSet;

    private void OnEnable() 
    {
        if (_contentIsSet)
        {
            contentScrollView.ResetPosition();
            return;
        }

        content.alignment = NGUIText.Alignment.Center;
        content.text = defaultMessage;
        StartCoroutine(ParseHelpFileCoroutine());
    }

    private IEnumerator ParseHelpFileCoroutine()
    {
        // Each pass waits for one request. An empty result simply loops into a new request.
        while (!_contentIsSet)
        {
            var request = PreInstantiatedSingleton<WebFileManager>.Instance.LoadFile(webfileKey);
            yield return request;

            if(!string.IsNullOrEmpty(request.fileText))
            {
                content.alignment = NGUIText.Alignment.Left;
                // Yielding a plain value waits one frame before the flag and the text change.
                yield return 1;

                _contentIsSet = true;
                yield return new WaitForEndOfFrame();

                content.text = request.fileText;
                contentScrollView.ResetPosition();
            }
        }
    }
}
