/*
 * Runs a state machine whose states are ObjectFSMState components on child objects. Awake gathers
 * the child states and leaves their objects inactive, and Start enters startState unless a state
 * was already set. Every transition goes through SetState, which exits and deactivates the old
 * state, records the new state's type in a short history, stamps enterTime, activates and enters
 * the new state, runs the optional callback and then raises OnStateChanged. States can be
 * requested by object, child name or type, and a state of a type with no existing child is created
 * as a new child on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectFSM : MonoBehaviour
{
    public ObjectFSMState startState;

    public object owner;

    public ObjectFSMState currentState { get; private set; }

    public float enterTime { get; private set; }

    private List<ObjectFSMState> allStates = new List<ObjectFSMState>();

    public event Action<ObjectFSMState> OnStateChanged;

    /// <summary>
    /// Types of the last states entered, oldest first; SetState drops the oldest entry once the
    /// count passes maxStateHistoryCount (10).
    /// </summary>
    public List<Type> stateHistory = new List<Type>();
    int maxStateHistoryCount = 10;

    /// <summary>
    /// Measured with realtimeSinceStartup like enterTime, so it keeps counting while Time.timeScale
    /// is 0.
    /// </summary>
    public float stateTime
    {
        get
        {
            return Time.realtimeSinceStartup - enterTime;
        }
    }

    void Awake()
    {
        // The true argument includes inactive children, which matters because states sit
        // deactivated until entered.
        var states = GetComponentsInChildren<ObjectFSMState>(true);
        
        foreach (var state in states)
        {
            allStates.Add(state);
        }

        foreach (var state in allStates)
        {
            // Activating then deactivating lets Unity run each state's Awake on first activation
            // at load, while leaving every state object inactive.
            state.gameObject.SetActive(true);
            state.gameObject.SetActive(false);
        }
    }

	void Start ()
	{
        // The null check lets a state set before Start win over startState.
        if (startState != null && currentState == null)
        {
            SetState(startState);
        }
	}

    void OnDestroy()
    {
        // ClearState, and with it the current state's exit handlers, is skipped when
        // Game.isQuitting is set.
        if (!Game.isQuitting)
        {
            ClearState();
        }

    }


    public void SetStateByName(string stateObjectName, Action<ObjectFSMState> onEnterCallback)
    {
        // Searches the children afresh by GameObject name, so it can find states not in allStates;
        // throws UnityException when no child matches.
        var states = GetComponentsInChildren<ObjectFSMState>(true);

        foreach (var state in states)
        {
            if (state.name == stateObjectName)
            {
                SetState (state, onEnterCallback);
                return;
            }
        }

        throw new UnityException("State '" + stateObjectName + "' not found");
    }
    
    public void SetStateByType<T>(Action<ObjectFSMState> onEnterCallback = null) where T : ObjectFSMState
    {
        // Already in a T with a callback: the callback runs on the current state and no transition
        // happens. Without a callback the state is exited and entered again.
        if (currentState is T && onEnterCallback != null)
        {
            onEnterCallback(currentState);
            return;
        }
            
        SetStateByType(typeof(T), onEnterCallback);
    }

    public void SetStateByType(string typeName)
    {
        SetStateByType(Type.GetType(typeName));
    }

    public void SetStateByType(Type type)
    {
        SetStateByType(type, null);
    }

    public T FindState<T>() where T : ObjectFSMState
    {
        return (T)FindState (typeof(T));
    }

    public ObjectFSMState FindState (Type type)
    {
        // Matches the exact runtime type, so a subclass of the requested type is not returned.
        foreach (var state in allStates)
        {
            if (state.GetType() == type)
            {
                return state;
            }
        }

        return null;
    }

    public void SetStateByType(Type type, Action<ObjectFSMState> onEnterCallback)
    {
        var state = FindState(type);
        
        if (state)
        {
            SetState(state, onEnterCallback);
            return;
        }

        // No state of this type exists yet: a new child named after the type gets the component,
        // is deactivated and added to allStates, then entered.
        state = new GameObject("State: " + type).AddComponent(type) as ObjectFSMState;
        state.transform.parent = transform;
        state.gameObject.SetActive(false);
        allStates.Add(state);
        SetState(state, onEnterCallback);

    }

    public void SetState(ObjectFSMState newState)
    {
        SetState(newState, null);
    }

    public void SetState(ObjectFSMState newState, Action<ObjectFSMState> onEnterCallback)
    {
        // Exit runs before the old object is deactivated, and the new object is activated before
        // OnEnterState, so state code runs while its object is active.
        if (currentState != null)
        {
            currentState.OnExitState();
            currentState.gameObject.SetActive(false);
        }

        currentState = newState;

        if (currentState != null)
        {
            stateHistory.Add(currentState.GetType());
            if (stateHistory.Count > maxStateHistoryCount)
            {
                stateHistory.RemoveAt(0);
            }

            enterTime = Time.realtimeSinceStartup;

            // fsm is assigned on every entry; ObjectFSMState<T>.target reads it.
            currentState.fsm = this;
            currentState.gameObject.SetActive(true);
            currentState.OnEnterState();
            if (onEnterCallback != null)
                onEnterCallback(currentState);
        }


        // Also fires when newState is null, with a null argument.
        if (OnStateChanged != null)
        {
            OnStateChanged(currentState);
        }

    }

    public T GetState<T>() where T : ObjectFSMState
    {
        // Casting a current state of another type throws InvalidCastException; a null state gives
        // null.
        return (T) currentState;

    }

    /// <summary>
    /// Unlike SetState(null), adds no history entry and raises no OnStateChanged.
    /// </summary>
    public void ClearState()
    {
        if (currentState)
        {
            currentState.OnExitState();
            currentState.gameObject.SetActive(false);
            currentState = null;
        }
    }

}
