/*
 * In-game state of the GUI machine: entering resumes the frame loop, time, input and music and
 * clears the atmosphere override. Exiting freezes them and sets the upside atmosphere when the
 * main camera is inverted. Escape or OnPause leaves for GUILevels.
 */
using UnityEngine;

public class GUIPlay : GUIState
{
	public GameObject pauseButton;
    /// <summary>
    /// Keeps the input flag across pauses: OnExitState saves it before disabling input, and
    /// OnEnterState restores it, so input switched off during play stays off after resuming.
    /// </summary>
    bool ingameInput = true;

	override public void OnEnterState ()
	{
	    FrameTickManager.frameLoopEnabled = true;
        Game.input.inputEnabled = ingameInput;
		Time.timeScale = 1;
        GameScene.atmoManager.overrideAtmo = AtmoType.None;

        MusicPlayer.instance.Mute(false);
        base.OnEnterState ();
	}
	
	override public void OnExitState ()
	{
        FrameTickManager.frameLoopEnabled = false;
	    ingameInput = Game.input.inputEnabled;
		Game.input.inputEnabled = false;
		Time.timeScale = 0;
	    GameScene.atmoManager.overrideAtmo = GameScene.mainCamera.isInverted ? AtmoType.Upside : AtmoType.None;

        if (MusicPlayer.instance)
            MusicPlayer.instance.Mute(true);

        base.OnExitState ();
	}

    public void OnPause()
    {
        fsm.SetStateByType<GUILevels>();
    }

    public override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnPause();
        }
        base.Update();
    }

    private void LateUpdate()
	{
		// Each frame the pause button follows the current sub-scene state's showPauseButton.
		if (pauseButton)
            pauseButton.SetActiveWithCheck(((GameScene.instance.subSceneFsm.currentState as SubSceneState).showPauseButton));
	}
}
