/*
 * Scene singleton that, on Awake, stores itself and the scene's managers in static fields and
 * tracks the furthest of loadableScenes the player has entered. SetScene starts a coroutine that
 * runs at ten times speed. It steps the sub-scene state machine through each loadable scene with a
 * positive physicsRelaxTime, then switches to the requested scene and runs the callback. During
 * that pass, isRelaxingPhysics makes SceneEntered ignore entries, so the relaxation visits never
 * raise Progress.levelProgress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene : MonoBehaviour
{
    /// <summary>
    /// These statics stay null until Awake runs. They point at the objects found in the most
    /// recently awakened Scene.
    /// </summary>
    public static Scene instance;
    public static AtmoManager atmoManager;
    public static CharacterManager characterManager;
    public static AnimationManager animationManager;
    public static MainCamera mainCamera;
    public ObjectFSM subSceneFsm;

    public static int sceneIdToLoad = -1;
    public static int lastLoadedSceneId = -1;

    // relaxing physics - when loading new scenes we want the scene to not affect
    // or be affected by the player.
    static bool isRelaxingPhysics;


    public SubSceneState testScene;
    public static bool testSceneLoaded;

    public List<SubSceneState> loadableScenes;

    [HideInInspector]
    public static Direction lastSceneDirection;

    void Awake()
    {
        instance = this;
        characterManager = FindObjectOfType<CharacterManager>();
        animationManager = FindObjectOfType<AnimationManager>();
        atmoManager = FindObjectOfType<AtmoManager>();
        mainCamera = FindObjectOfType<MainCamera>();

        if (Game.fixWebgl)
        {
            ExitGame();
        }

    }


    public static void SceneEntered(SubSceneState scene)
    {
        if (isRelaxingPhysics)
        {
            return;
        }

        // if the scene is a loadableScene and a new one; save progress
        if (instance.loadableScenes.Contains(scene))
        {
            // The position in loadableScenes serves as the scene id. Progress only ever increases,
            // so re-entering an earlier scene keeps the higher value.
            lastLoadedSceneId = instance.loadableScenes.IndexOf(scene);

            if (Progress.levelProgress < lastLoadedSceneId)
            {
                Progress.levelProgress = lastLoadedSceneId;
            }
        }
    }

    public void ExitGame()
    {
        // reset last loaded level  on exit
        lastLoadedSceneId = -1;
        Game.sceneLoader.LoadScene(0);
    }

    public static void ResetAndSetScene(int sceneId)
    {
        // Static fields outlive the reload of build index 0, so the id stored here is still
        // readable after the new scene loads.
        sceneIdToLoad = sceneId;
        Game.sceneLoader.LoadScene(0);
    }
    public static void SetScene(int id, System.Action callback)
    {
        instance.StartCoroutine(SetSceneCoroutine(id, callback));
    }

    public static IEnumerator SetSceneCoroutine(int id, System.Action callback)
    {

        lastSceneDirection = Direction.None;

        // freeze or prepare physics
        Time.timeScale = 10f;
        isRelaxingPhysics = true;
        for (int i = 0; i < instance.loadableScenes.Count; i++)
        {
            if (instance.loadableScenes[i].physicsRelaxTime > 0)
            {
                instance.subSceneFsm.SetState(instance.loadableScenes[i]);
                // WaitForSeconds uses scaled time, so at a timeScale of 10 a relax time of 2
                // passes in about 0.2 real seconds.
                yield return new WaitForSeconds(instance.loadableScenes[i].physicsRelaxTime);
            }
        }
        isRelaxingPhysics = false;
        Time.timeScale = 1f;

        // set scene
        SubSceneState scene = instance.loadableScenes[id];
        // The id indexes loadableScenes, the same numbering that SceneEntered stores in
        // lastLoadedSceneId.
        instance.subSceneFsm.SetState(scene);


        if (callback != null)
        {
            callback();
        }

        yield break;
    }

}
