/*
 * Shows local time as 24-hour HH:mm:ss, refreshing at most every 0.1 seconds of real time.
 * OnEnable resets the timer so the clock updates on the first frame.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class SBUIClock : MonoBehaviour
{
    UILabel _label;
    float _nextSampleTime;

    void Awake()
    {
        _label = GetComponent<UILabel>();
    }

    void OnEnable()
    {
        _nextSampleTime = float.MinValue;
    }

    void Update()
    {
        if (!_label)
        {
            return;
        }
        if (_nextSampleTime < RealTime.time)
        {
            _label.text = string.Format("{0:HH:mm:ss}", System.DateTime.Now);
            _nextSampleTime = RealTime.time + 0.1f;
        }
    }
}
