/*
 * Turns a 2D collider into a pressable button driven by the game's touch events and the mouse.
 * OnStartTouch marks a press as started when a touch begins over the area, and Update recomputes
 * isHit and isDown each frame from the mouse and the active touches. OnEndTouch fires onPress, and
 * flips toggleOn on toggle switches, only if the touch also ends over the area. Changes to isDown
 * and toggleOn go through UpdateSound, which compares a ranked state with lastState. A Plug on the
 * same object that is neither plugged nor fixed resets the button every frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class Clickable : MonoBehaviour,  PointerManager.IMouseOverSource
{
    public Collider2D interactionArea;
	public UnityEvent onPress;
	public UnityEvent onDown;
	public UnityEvent onRelease;
    public UnityEvent onToggle;
	public bool isDown { get; private set; }
    public bool wasPressStarted { get; private set; }
    public bool isHit { get; private set; } 

    public bool isToggleSwitch;
    private bool _toggleOn;
    public bool toggleOn
    {
        get
        {
            return _toggleOn;
        }
        set
        {
            // Setting the same value returns early, so onToggle and the sounds fire only on a real
            // change.
            if (value == _toggleOn)
                return;

            _toggleOn = value;
            UpdateSound();

            // When the object is inactive in the hierarchy, onToggle is invoked at once instead of
            // being passed to DoActionAtEndOfFrame.
            if (gameObject.activeInHierarchy)
                this.DoActionAtEndOfFrame(()=> onToggle.Invoke());
            else onToggle.Invoke();

        }
    }

    private Plug plug;

	public SoundDefinition downSound;
	public SoundDefinition upSound;

	/// <summary>
	/// Last sound rank computed by UpdateSound: 0 up, 1 toggled on, 2 down.
	/// </summary>
	public int lastState = 0;

    public bool IsMouseOver()
    {
        return isHit;
    }

    public bool IsGrabPointer()
    {
        return false;
    }
    
	void Start ()
	{
	    plug = GetComponent<Plug>();

        // Registering lets PointerManager query IsMouseOver; OnDestroy removes this registration
        // and both input subscriptions.
        PointerManager.RegisterMouseOverSource(this);

        Game.input.OnStartTouch += OnStartTouch;
        Game.input.OnEndTouch += OnEndTouch;

        UpdateSound ();
	}

    void OnDestroy()
    {
        PointerManager.UnregisterMouseOverSource(this);
        Game.input.OnStartTouch -= OnStartTouch;
        Game.input.OnEndTouch -= OnEndTouch;
    }

    /// <summary>
    /// Also called from Update while an attached Plug is unplugged: a toggle switch turns off and a
    /// held button releases, each with its events and sounds.
    /// </summary>
    void OnDisable()
    {
        isHit = false;
        wasPressStarted = false;
        if (toggleOn) toggleOn = false; 
        SetIsDown(false);
    }

    void OnEndTouch(TouchReference obj)
	{
	    if (!Game.input.inputEnabled)
	        return;

        bool hit = CheckHit(obj.position);

	    // A press counts only if it started over the area and ends over it; releasing elsewhere
	    // just clears wasPressStarted.
	    if (wasPressStarted)
	    {
	        wasPressStarted = false;

            if (hit)
            {
                // The toggle flips before onPress is queued, so onPress handlers see the new
                // toggleOn.
                if (isToggleSwitch)
                    toggleOn = !toggleOn;

                this.DoActionAtEndOfFrame(() => onPress.Invoke());
            }
	    }
		
	}

	void OnStartTouch (TouchReference obj)
	{
        if (!Game.input.inputEnabled)
            return;

        bool hit = CheckHit(obj.position);

        if (hit)
        {
            wasPressStarted = true;
        }
	}


	void Update ()
	{
        if (plug && !plug.isPluggedOrFixed)
        {
            OnDisable();
            return;
        }
	    
        // The mouse is tested first; touches are checked only if it misses, and the loop stops at
        // the first touch over the area.
        isHit = CheckHit(Input.mousePosition);

	    if (!isHit)
	    {

	        for (int i = 0; i < Game.input.touchCount; i++)
	        {
	            TouchReference touch = Game.input.GetTouchReference(Game.input.fingerIds[i]);
                isHit = CheckHit(touch.position);
	            if (isHit)
	                break;
	        }
	    }

        // isDown needs a press that started over the area and a pointer over it now, so dragging
        // off shows released and dragging back shows down again.
        SetIsDown(isHit && wasPressStarted);
	}

    private bool CheckHit(Vector3 pos)
    {
        // The ray's first 2D hit must exist and its point must lie inside interactionArea; a hit
        // on another collider counts only if that point overlaps the area.
        RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(pos));

        return hit.collider && interactionArea.OverlapPoint(hit.point);

    }

    private void SetIsDown(bool newIsDown)
    {
        // Repeated values are ignored, so onDown and onRelease fire once per transition.
        if (isDown == newIsDown)
            return;

        isDown = newIsDown;

        UpdateSound();

        if (isDown)
            this.DoActionAtEndOfFrame(() => onDown.Invoke());
        else
            this.DoActionAtEndOfFrame(() => onRelease.Invoke());
    }

    void UpdateSound()
    {
        // Down ranks 2, toggled on 1, up 0; a rise plays downSound and a fall plays upSound.
        // Example: toggled on (1) then pressed (2) plays downSound; releasing while still on goes
        // 2 to 1 and plays upSound.
        int state = 0;
        if (isDown) state = 2;
        else if (toggleOn) state = 1;

        if (state > lastState)
        {
            downSound.Play(gameObject);
        }
        else if (state < lastState)
        {
            upSound.Play(gameObject);
        }

        lastState = state;
    }
}
