/*
 * Each frame while the game state exists, writes the network ping followed by "ms" into the label.
 * OnEnable runs before Start on first activation, so the label is usually fetched there first.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TibPing : MonoBehaviour
{
    UILabel _label;

    void UpdateVisuals()
    {
        _label.text = string.Format("{0}ms", TheInfiniteBlack.Unity.TibProxy.gameState.Net.Ping);
    }

    // Use this for initialization
    void Start()
    {
        _label = GetComponent<UILabel>();
    }

    void OnEnable()
    {
        if (!_label)
        {
            _label = GetComponent<UILabel>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (TheInfiniteBlack.Unity.TibProxy.gameState == null)
        {
            return;
        }

        UpdateVisuals();
    }
}
