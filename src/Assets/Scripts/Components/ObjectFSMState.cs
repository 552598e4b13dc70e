/*
 * Base class for a state run by ObjectFSM: entering invokes onInit the first time and onEnter
 * every time, and exiting invokes onExit and releases all input held by Game.input. The generic
 * subclass exposes a component of type T taken from the machine's own object.
 */
using UnityEngine.Events;

public class ObjectFSMState : UnityEngine.MonoBehaviour
{

    internal ObjectFSM fsm;
    private bool initialized;

    public UnityEvent onInit = new UnityEvent();
    public UnityEvent onEnter = new UnityEvent();
    public UnityEvent onExit = new UnityEvent();

	public virtual void OnEnterState ()
	{
        // initialized belongs to this component, so onInit fires once per state object even across
        // many re-entries.
        if (!initialized)
	    {
	        initialized = true;
	        onInit.Invoke();
	    }
        onEnter.Invoke();
	}
	
	public virtual void OnExitState ()
	{
        onExit.Invoke();
        Game.input.ReleaseAllInput();
	}

    public virtual void Update()
    {
        
    }
}

public class ObjectFSMState<T> : ObjectFSMState where T : UnityEngine.MonoBehaviour
{
    public T target
    {
        get
        {
            // Looked up on every access; fsm is set only once the state has been entered.
            return fsm.gameObject.GetComponent<T>();
        }
    }	
};
