/*
 * Cable puzzle with a button and a knob plug. Before stupsFinished, the button ends the "stups"
 * step. After it, the fifth button press activates the cable, and the knob shakes repeatedly while
 * plugged. Unplugging the knob and plugging the cable pass on events only after stupsFinished.
 */
using UnityEngine;

public class CableScene2 : MonoBehaviour
{
    [SerializeField]
    private bool _stupsFinished;
    public EventRelay knobUnplug;
    public EventRelay buttonPushActivateCable;
    public bool stupsFinished { get { return _stupsFinished; } set { _stupsFinished = value; } }
    public Plug knob;
    ClickableSpriteRenderer knobRenderer;
    public float buttonJumpInterval = 5;
    int buttonPressCount;

    float timeSinceStupsFinished;

    void Start()
    {
        knobRenderer = knob.GetComponentInChildren<ClickableSpriteRenderer>();
    }

    void Update()
    {
        // The timer pauses rather than resets while the knob is unplugged.
        if (stupsFinished && knob.isPluggedOrFixed)
            timeSinceStupsFinished += Time.deltaTime;
        
        // With buttonJumpInterval 5 the knob shakes about every 5 s of plugged time, and the timer
        // then starts again from 0.
        if (timeSinceStupsFinished > buttonJumpInterval)
        {
            timeSinceStupsFinished = 0;
            knobRenderer.Shake();
        }
    }

    public void OnKnobUnplug()
    {
        if (stupsFinished)
            knobUnplug.Invoke();
    }

    public void OnCablePlug()
    {
        if (stupsFinished)
        {
            GetComponentInParent<SubSceneState>().End("nextcable");
        }
    }

    public void OnPressButton()
    {
        // The camera inverts on every press, before either branch.
        GameScene.mainCamera.Invert();
        if (!stupsFinished)
        {
            GetComponentInParent<SubSceneState>().End("stups");
        }
        else
        {
            buttonPressCount++;
            // Equality, not >=, so only the fifth press fires the relay; later presses do nothing.
            if (buttonPressCount == 5)
                buttonPushActivateCable.Invoke();
        }
    }
}
