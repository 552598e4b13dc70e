/*
 * Scene-wide hub that caches managers in static fields and switches sub-scenes through
 * subSceneFsm. SetScene starts a coroutine that speeds up time and steps through every loadable
 * scene with a physicsRelaxTime. It then enters the requested scene and invokes the callback.
 * SceneEntered records the index of a loadable scene and raises Progress.levelProgress, but
 * ignores calls during that relaxing pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameScene : MonoBehaviour 
{
    public static GameScene instance;

    public static AtmoManager atmoManager;
    public static CharacterManager characterManager;
    public static AnimationManager animationManager;
    public static MainCamera mainCamera;

    public ObjectFSM subSceneFsm;

    static bool isRelaxingPhysics;

    public SubSceneState testScene;
    public static bool testSceneLoaded;

    public List<SubSceneState> loadableScenes;

    public static int lastEnteredScene = -1;

    public static Direction lastSceneDirection;

    void Awake()
    {
        instance = this;

        characterManager = FindObjectOfType<CharacterManager>();
        animationManager = FindObjectOfType<AnimationManager>();
        atmoManager = FindObjectOfType<AtmoManager>();
        mainCamera = FindObjectOfType<MainCamera>();
    }

    public static void SceneEntered(SubSceneState scene)
    {
        // Scenes visited only to relax physics do not count as entered.
        if (isRelaxingPhysics)
            return;

        if (instance.loadableScenes.Contains(scene))
        {
            // The recorded index is the position in loadableScenes, and level progress only ever
            // moves up.
            lastEnteredScene = instance.loadableScenes.IndexOf(scene);

            // Unlock scene
            if (Progress.levelProgress < lastEnteredScene)
                Progress.levelProgress = lastEnteredScene;
        }
    }

    public void ExitGame()
    {
        lastEnteredScene = -1;
        GameGUI.instance.fsm.SetStateByType<GUIStartGame>(null);
    }

    public static void SetScene(int id, System.Action callback)
    {
        instance.StartCoroutine(SetSceneCoroutine(id, callback));
    }

    public static IEnumerator SetSceneCoroutine(int id, System.Action callback)
    {
        lastSceneDirection = Direction.None;

        // WaitForSeconds uses scaled time, so at timeScale 10 a relax time of 2 s passes in about
        // 0.2 real seconds.
        Time.timeScale = 10f;

        isRelaxingPhysics = true;

        for(int i = 0; i < instance.loadableScenes.Count; i++)
            if (instance.loadableScenes[i].physicsRelaxTime > 0)
            {
                instance.subSceneFsm.SetState(instance.loadableScenes[i]);

                yield return new WaitForSeconds(instance.loadableScenes[i].physicsRelaxTime);
            }

        isRelaxingPhysics = false;

        Time.timeScale = 1f;

        // id must be a valid index into loadableScenes.
        var scene = instance.loadableScenes[id];
        instance.subSceneFsm.SetState(scene);

        if(callback != null)
            callback.Invoke();
    }
}
