using UnityEngine;
using System.Collections;


/// <summary>
/// Manages loading of scenes. Recommended to have a single instance of this
/// component on the root-folder.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public event System.Action OnStartLoadScene;
    public event System.Action OnSceneLoaded;

    /// <summary>
    /// Load scene. Will also stop any running load coroutine.
    /// </summary>
    /// <param name="sceneId">Scene id.</param>
    public void LoadScene(int sceneId, System.Action callback = null)
    {
        // An earlier load is dropped with its callback and OnSceneLoaded.
        StopAllCoroutines();
        StartCoroutine(LoadScene_Coroutine(sceneId, callback));
    }

    private IEnumerator LoadScene_Coroutine(int sceneId, System.Action callback)
    {
        // Only ids 0 to levelCount - 1 load. Others throw before OnStartLoadScene fires.
        if (sceneId < 0 || sceneId > Application.levelCount - 1)
        {
            throw new UnityException("Can't load level " + sceneId);
        }

        if (OnStartLoadScene != null)
        {
            OnStartLoadScene();
        }

        AsyncOperation asop = Application.LoadLevelAsync(sceneId);
        // Polls once per frame.
        while (!asop.isDone)
        {
            yield return 0; // wait for level to load, completely
        }
        // OnSceneLoaded runs before the callback.
        if (OnSceneLoaded != null)
        {
            OnSceneLoaded();
        }
        if (callback != null)
        {
            callback();
        }

    }

    public delegate IEnumerator AfterLoadOperation();
}
