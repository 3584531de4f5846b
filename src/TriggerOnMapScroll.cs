/*
 * Forwards EasyTouch swipe start and end to two UnityEvents, but only when the HideOnMapScroll
 * entity-list setting is on and this component is enabled. The handlers stay subscribed while the
 * component is disabled, so the enabled check is what mutes them. Start subscribes, removing each
 * handler first to avoid a duplicate, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerOnMapScroll : MonoBehaviour
{
    public UnityEvent onMapScrollStart;
    public UnityEvent onMapScrollEnd;

    void EasyTouch_On_SwipeEnd(Gesture gesture)
    {
        if (TheInfiniteBlack.Unity.TibProxy.mySettings == null)
        {
            return;
        }
        if (!TheInfiniteBlack.Unity.TibProxy.mySettings.EntityList.HideOnMapScroll)
        {
            return;
        }
        if (enabled && onMapScrollEnd != null)
        {
            onMapScrollEnd.Invoke();
        }
    }

    void EasyTouch_On_SwipeStart(Gesture gesture)
    {
        if (TheInfiniteBlack.Unity.TibProxy.mySettings == null)
        {
            return;
        }
        if (!TheInfiniteBlack.Unity.TibProxy.mySettings.EntityList.HideOnMapScroll)
        {
            return;
        }
        if (enabled && onMapScrollStart != null)
        {
            onMapScrollStart.Invoke();
        }
    }

    void Awake()
    {
        // Creates any event that was not serialized, so both always exist before a swipe can fire.
        if (onMapScrollStart == null)
        {
            onMapScrollStart = new UnityEvent();
        }
        if (onMapScrollEnd == null)
        {
            onMapScrollEnd = new UnityEvent();
        }
    }

    void Start()
    {
        EasyTouch.On_SwipeStart -= EasyTouch_On_SwipeStart;
        EasyTouch.On_SwipeStart += EasyTouch_On_SwipeStart;
        EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
        EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;
    }

    void OnDestroy()
    {
        EasyTouch.On_SwipeStart -= EasyTouch_On_SwipeStart;
        EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
    }
}
