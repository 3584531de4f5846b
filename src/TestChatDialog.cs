/*
 * Editor context-menu test harness that feeds mock player-online and chat events into
 * TibProxy.Instance.Show. The player helpers differ in whether the mock player gets a ship at the
 * local location and whether it is added as a friend. Start and Stop drive a timer on
 * RealTime.time that Update checks each frame, sending one chat event whenever it comes due and
 * counting it on an optional label.
 */
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class TestChatDialog : MonoBehaviour
{
    public UILabel eventCountLabel;
    public float eventDelay;
    public int eventsSent;
    /// <summary>
    /// Starts at float.MaxValue so the time check in Update cannot pass until StartMockChat sets a
    /// real due time.
    /// </summary>
    private float _nextEventTime = float.MaxValue;
    private bool _isRunning;

    [ContextMenu("Add Local Player")]
    public void AddLocalPlayer()
    {
        // The ship is placed at the mock player's own location, which makes the player local,
        // unlike AddNonLocalFriend, which places no ship.
        var loc = MockTibProxy.MockInstance.moqGameState.moqMyLoc;

        var moqShip = MockShip.GenerateRandom(MockTibProxy.MockInstance.moqGameState);
        moqShip.SetLocation(loc);
        moqShip.moqPlayer.Online = true;

        var eArgs = new PlayerOnlineStatusChangedEventArgs(MockTibProxy.MockInstance.moqGameState,
                                                           moqShip.moqPlayer,
                                                           moqShip.moqPlayer.Online);
        TibProxy.Instance.Show(eArgs);
    }

    [ContextMenu("Add Non-Local Friend")]
    public void AddNonLocalFriend()
    {
        var moqCp = MockClientPlayer.GenerateRandom(MockTibProxy.MockInstance.moqGameState);
        moqCp.Online = true;
        // The friend is registered in the social settings before the online event is shown.
        TibProxy.mySettings.Social.AddFriend(moqCp.Name);

        var eArgs = new PlayerOnlineStatusChangedEventArgs(MockTibProxy.MockInstance.moqGameState,
                                                           moqCp,
                                                           moqCp.Online);

        TibProxy.Instance.Show(eArgs);
    }

    [ContextMenu("Add Local Friend")]
    public void AddLocalFriend()
    {
        var loc = MockTibProxy.MockInstance.moqGameState.moqMyLoc;

        var moqShip = MockShip.GenerateRandom(MockTibProxy.MockInstance.moqGameState);
        moqShip.SetLocation(loc);
        moqShip.moqPlayer.Online = true;	
    	TibProxy.mySettings.Social.AddFriend(moqShip.moqPlayer.Name);

        var eArgs = new PlayerOnlineStatusChangedEventArgs(MockTibProxy.MockInstance.moqGameState,
                                                           moqShip.moqPlayer,
                                                           moqShip.moqPlayer.Online);
        TibProxy.Instance.Show(eArgs);
    }


    [ContextMenu("Single Chat")]
    public void SendSingleChatEvent()
    {
        SendChatEvent();
    }

    [ContextMenu("Start")]
    public void StartMockChat()
    {
        // The first event fires one eventDelay after starting, not immediately.
        _nextEventTime = RealTime.time + eventDelay;
        _isRunning = true;
    }

    [ContextMenu("Stop")]
    public void StopMockChat()
    {
        _nextEventTime = float.MaxValue;
        _isRunning = false;
    }

    protected void SendChatEvent()
    {
        Debug.Log(string.Format("sending test chat"));

        // Random.Range with int arguments excludes the upper bound, so the chat type is cast from
        // a value between 0 and 9.
        var eArgs = new ChatEventArgs(TibProxy.gameState, "text", "receiver", "sender", (ChatType)UnityEngine.Random.Range(0, 10));

        TibProxy.Instance.Show(eArgs);
    }

    private void Update()
    {
        // At most one event is sent per frame.
        if (_isRunning == false || _nextEventTime > RealTime.time)
        {
            return;
        }

        SendChatEvent();

        eventsSent++;

        if (eventCountLabel)
        {
            eventCountLabel.text = string.Format("events sent: {0}", eventsSent);
        }

        // Advancing from the previous due time rather than from now keeps a fixed schedule:
        // starting at 10.0 with eventDelay 0.5, events are due at 10.5, 11.0 and 11.5 even if a
        // frame lands at 10.6, and after a stall later frames fire back to back until the schedule
        // catches up.
        _nextEventTime += eventDelay;
    }
}
