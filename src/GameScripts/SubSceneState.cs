/*
 * A state in a sub-scene state machine. Entering it reports it to GameScene before the base
 * handling runs. End moves on to nextScene, or to the first exit whose name matches. When the
 * chosen target is missing or destroyed, the game counts as over: Progress.finished is set and
 * GameScene exits the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubSceneState : ObjectFSMState
{
    [System.Serializable]
    public class SceneExit
    {
        public string name;
        public SubSceneState scene;
    }

    public bool showPauseButton = true;
    public float physicsRelaxTime;

    public SubSceneState nextScene;
    public List<SceneExit> exits = new List<SceneExit>();

    public override void OnEnterState()
    {
        GameScene.SceneEntered(this);
        base.OnEnterState();
    }

    public void End()
    {
        GoToScene(nextScene);
    }

    public void End(string exit)
    {
        foreach (var sceneExit in exits)
        {
            if (sceneExit.name == exit)
            {
                GoToScene(sceneExit.scene);
                return;
            }
        }

        // An unknown exit name throws; it never falls back to nextScene.
        throw new UnityException("Exit '" + exit + "' not found in " + name);
    }

    void GoToScene(SubSceneState scene)
    {
        if (scene)
        {
            fsm.SetState(scene);
        }
        else
        {
            Progress.finished = true;
            GameScene.instance.ExitGame();
        }
    }
}
