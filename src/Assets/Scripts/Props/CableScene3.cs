/*
 * Cable puzzle run as a fixed sequence of states. First cable 1 is plugged, then both cables. Next
 * the cables are unplugged, which needs shitFinished and both left and right unplug events. Then
 * both buttons are switched on, and finally a button is used with the end cable plugged. Each step
 * ends a "sexchange" dialogue step of the parent SubSceneState and unlocks the next prop through
 * an EventRelay. The final step ends "nextcable". The camera stays inverted while either button is
 * toggled on. Plug and Unplug feed the plugged array, whose count gates the second plug step.
 */
using UnityEngine;
using UnityEngine.Events;

public class CableScene3 : MonoBehaviour
{
    /// <summary>
    /// Advanced only by the release and button handlers below, in declaration order; nothing steps
    /// back.
    /// </summary>
    public enum State { WaitForPlug1, WaitForPlug2, WaitForUnplug1, WaitForUnplug2, WaitForButtonPress, WaitForTalkEnd }
    public State state;
    public EventRelay unlockKnob1;
    public EventRelay unlockKnob2;
    public EventRelay unlockCable1;
    public EventRelay unlockCable2;
    public EventRelay unlockCableEnd;
    public Plug endCablePlug;

    public bool shitFinished { get; set; }

    /// <summary>
    /// One flag per cable; Plug and Unplug index it directly, so ids other than 0 and 1 throw.
    /// </summary>
    public bool[] plugged = new bool[2];
    public bool leftCableUnpluggedInvoked;
    public bool rightCableUnpluggedInvoked;
    public UnityEvent leftCableUnplugged;
    public UnityEvent rightCableUnplugged;
    public Clickable button1;
    public Clickable button2;

    void Start()
    {
        // Only cable 1 is usable at the start; cable 2 is unlocked by the first plugged release.
        unlockCable1.Invoke();

        Start_Button();
    }

    void OnDestroy()
    {
        OnDestroy_Button();
    }

    private int plugCount
    {
        get
        {
            int result = 0;
            for (int i = 0; i < plugged.Length; i++)
            {
                if (plugged[i])
                    result++;
            }
            return result;
        }
    }

    public void Unplug(int id)
    {
        plugged[id] = false;
    }
    
    public void Plug(int id)
    {
        plugged[id] = true;
    }
    
    /// <summary>
    /// Releases in any state other than the two unplug states are ignored.
    /// </summary>
    public void ReleaseUnplugged()
    {
        switch (state)
        {
            case State.WaitForUnplug1:
                state = State.WaitForUnplug2;
                break;
            case State.WaitForUnplug2:
                // need to invoke next action only after all the other unplug events are processed (but all of them are invoked on frame that)
                this.DelayedActionOneFrame(() =>
                {
                    // If either unplug event was not yet invoked, the state stays WaitForUnplug2,
                    // so a later release checks again.
                    if (rightCableUnpluggedInvoked && leftCableUnpluggedInvoked)
                    {
                        state = State.WaitForButtonPress;
                        unlockKnob2.Invoke();
                    }
                });
                break;
        }
    }

    public void ReleasePlugged()
    {
        switch (state)
        {
            // Any plugged release moves on here; the plug count is not checked.
            case State.WaitForPlug1:
                state = State.WaitForPlug2;
                GetComponentInParent<SubSceneState>().End("sexchange");
                unlockCable2.Invoke();
                break;
            case State.WaitForPlug2:
                // Releasing while only one cable is plugged keeps waiting.
                if (plugCount == 2)
                {
                    state = State.WaitForUnplug1;
                    GetComponentInParent<SubSceneState>().End("sexchange");
                    unlockKnob1.Invoke();
                }
                break;
        }
    }

    public void UnplugLeftCable()
    {
        // Unplug events are ignored until shitFinished is set; each side then fires its event
        // once.
        if (!shitFinished)
            return;
        if (!leftCableUnpluggedInvoked)
        {
            leftCableUnpluggedInvoked = true;
            leftCableUnplugged.Invoke();
        }
    }

    public void UnplugRightCable()
    {
        if (!shitFinished)
            return;
        if (!rightCableUnpluggedInvoked)
        {
            rightCableUnpluggedInvoked = true;
            rightCableUnplugged.Invoke();
        }
    }

    private void Start_Button()
    {
        button1.onToggle.AddListener(OnButtonToggle);
        button2.onToggle.AddListener(OnButtonToggle);
    }

    private void OnDestroy_Button()
    {
        button1.onToggle.RemoveListener(OnButtonToggle);
        button2.onToggle.RemoveListener(OnButtonToggle);
    }

    public void OnButtonToggle()
    {
        // Toggle events from an inactive scene are ignored and leave the camera unchanged.
        if (!gameObject.activeInHierarchy)
            return;

        // Example: button1 on and button2 off gives an inverted camera; both off restores it.
        GameScene.mainCamera.isInverted = button1.toggleOn || button2.toggleOn;
        
        switch (state)
        {
            case State.WaitForButtonPress:
                // Both buttons must be on at the same time; each toggle re-checks this.
                if (button1.toggleOn && button2.toggleOn)
                {
                    state = State.WaitForTalkEnd;
                    GetComponentInParent<SubSceneState>().End("sexchange");
                    unlockCableEnd.Invoke();
                }
                break;
            case State.WaitForTalkEnd:
                if (button1.toggleOn || button2.toggleOn)
                {
                    // Finishing needs the end cable plugged or fixed at the moment a button is on.
                    if (endCablePlug.isPluggedOrFixed)
                    {
                        GameScene.mainCamera.Invert();
                        GetComponentInParent<SubSceneState>().End("nextcable");
                    }
                }
                break;
        }
        
    }
}
