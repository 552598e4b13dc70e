/*
 * Menu state of the GUI state machine: the resume button shows only once a scene has been entered,
 * and Escape returns to play unless the confirm dialog is open. A hidden debug menu is toggled by
 * a touch gesture or a key combination.
 */
using UnityEngine;

public class GUILevels : GUIState
{
    private bool waitForTouchRelease = false;
    public GameObject debugMenu;
    public GameObject resumeButton;

    public ConfirmDialog confirmDialog;

    public override void OnEnterState()
    {
        // The resume button needs lastEnteredScene of 0 or more.
        if (GameScene.lastEnteredScene >= 0)
            resumeButton.SetActive(true);
        else resumeButton.SetActive(false);

        debugMenu.SetActive(false);
        debugTouchActive = 0f;
        base.OnEnterState();
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }

    private float debugTouchActive = 0f;

    public override void Update()
    {
        if (Input.touchCount == 0)
        {
            waitForTouchRelease = false;
        }

        // Five or more simultaneous touches form the debug gesture; debugTouchActive adds up
        // Game.realDeltaTime while it is held.
        bool isTouchActive = Input.touchCount >= 5;
        if (isTouchActive)
        {
            debugTouchActive += Game.realDeltaTime;
        }
        else
        {
            debugTouchActive = 0f;
        }
        // Opening needs the gesture held over 2 seconds, but closing needs only five touches.
        // waitForTouchRelease blocks another toggle until all fingers lift, so one long press
        // flips the menu only once. Right Shift plus D toggles it either way, and Escape closes it
        // when open.
        if ((debugTouchActive > 2.0f && !waitForTouchRelease && !debugMenu.activeSelf) ||
            (isTouchActive && !waitForTouchRelease && debugMenu.activeSelf) ||
            (Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.RightShift)) ||
            (debugMenu.activeSelf && Input.GetKeyDown(KeyCode.Escape)))
        {
            waitForTouchRelease = true;
            debugMenu.SetActive(!debugMenu.activeSelf);
        }

        // When the debug menu is open, Escape both closes it above and, if a scene was entered,
        // switches to GUIPlay in the same frame.
        if (Input.GetKeyDown(KeyCode.Escape) && GameScene.lastEnteredScene != -1 && !confirmDialog.isDialogActive)
        {
            fsm.SetStateByType<GUIPlay>();
        }
        base.Update();
    }
}
