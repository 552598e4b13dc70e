/*
 * Shows the loading screen and (re)loads the additive gameplay scene named "scene", then decides
 * which GUI state follows. Entering mutes sound, forces the inside atmosphere and resets the time
 * scale. A coroutine unloads any loaded copy, loads a fresh one and then chooses the next step. It
 * goes to a level chosen through the static sceneIdToLoad, the editor test scene, the saved
 * progress level, or the level list once progress is finished. Leaving the state unmutes sound and
 * hides the loading screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class GUIStartGame : GUIState
{
    /// <summary>
    /// Set by callers such as LevelButton before switching to this state; -1 means no explicit
    /// level was requested.
    /// </summary>
    public static int sceneIdToLoad = -1;

    public override void OnEnterState()
    {
        GameGUI.ShowLoading(true);
        if (GameScene.atmoManager)
            GameScene.atmoManager.overrideAtmo = AtmoType.Inside;
        // Resets the time scale to 1 so the load and the next state run at normal speed, even if
        // the game was paused.
        Time.timeScale = 1;
        SoundDefinitionPlayer.isAudioEnabled = false;

        StartCoroutine(StartGame());

        base.OnEnterState();
    }

    public override void OnExitState()
    {
        SoundDefinitionPlayer.isAudioEnabled = true;
        GameGUI.ShowLoading(false);
        base.OnExitState();
    }

    private string sceneName = "scene";

    private IEnumerator StartGame()
    {
        // Unloading first and waiting for it to finish keeps two copies of the scene from existing
        // at the same time.
        if (SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            var unloadOperation = SceneManager.UnloadSceneAsync(sceneName);
            yield return new WaitUntil(() => unloadOperation.isDone);
        }

        var loadOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        yield return new WaitUntil(() => loadOperation.isDone);

        if (sceneIdToLoad != -1)
        {
            GameScene.SetScene(sceneIdToLoad, () =>
            {
                // Reset only inside the completion callback, so the request stays set until
                // GameScene.SetScene finishes.
                sceneIdToLoad = -1;
                fsm.SetStateByType<GUIPlay>();
            });
        }
        else if (Application.isEditor
            && GameScene.instance && GameScene.instance.testScene)
        {
            GameScene.instance.subSceneFsm.SetState(GameScene.instance.testScene);
            GameScene.testSceneLoaded = true;
            fsm.SetStateByType<GUIPlay>();
        }
        else
        {
            // When progress is not finished, play resumes at the saved level; otherwise the level
            // list opens.
            if (!Progress.finished)
            {
                GameScene.SetScene(Progress.levelProgress, () => fsm.SetStateByType<GUIPlay>());
            }
            else
            {
                fsm.SetStateByType<GUILevels>();
            }
        }
    }
}
