/*
 * Each frame, draws one level button from the saved progress: solved, playable or locked. The
 * button pulses if it was the last level entered. Pressing it either resumes that level or asks
 * GUIStartGame to load it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int sceneId;
    public Image image;
    public Image frame;
    public Sprite playButton;
    public Sprite solvedImage;
    public Sprite unlockedFrame;
    public Sprite lockedFrame;

    Button button;

    void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        // Example with levelProgress 3: level 2 shows the solved image, level 3 is playable with
        // no override, and level 4 is locked with its image hidden.
        if (Progress.levelProgress > sceneId)
            image.overrideSprite = solvedImage;
        else
            image.overrideSprite = null;
        
        image.enabled = Progress.levelProgress >= sceneId;
        button.interactable = Progress.levelProgress >= sceneId;

        if (Progress.levelProgress >= sceneId)
            frame.sprite = unlockedFrame;
        else
            frame.sprite = lockedFrame;

        if (GameScene.lastEnteredScene == sceneId)
        {
            float frequency = 10;
            // The expression is below or equal to 1 for 0.1 s and above it for the next 0.1 s. At
            // t=0.05 it is 0.5, so the scale is 1; at t=0.15 it is 1.5, so the scale is 0.965.
            frame.transform.localScale = (Time.realtimeSinceStartup * frequency % 2 <= 1 ? 1f : 0.965f) * Vector3.one;
        }
        else
            frame.transform.localScale = Vector3.one;
    }

    public void OnButtonPress()
    {
        // Holding LeftShift forces a full reload of the current level instead of resuming it.
        if (GameScene.lastEnteredScene == sceneId && !Input.GetKey(KeyCode.LeftShift))
            GameGUI.instance.fsm.SetStateByType<GUIPlay>();
        else
        {
            // The static must be set before the state switch, because GUIStartGame reads it in its
            // coroutine.
            GUIStartGame.sceneIdToLoad = sceneId;
            GameGUI.instance.fsm.SetStateByType<GUIStartGame>();
        }
    }
}
