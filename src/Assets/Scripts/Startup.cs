/*
 * Loads the scene named "scene" asynchronously on start. In the Editor, it first polls each frame
 * until Space is held.
 */
using UnityEngine;
using System.Collections;

public class Startup : MonoBehaviour
{
    IEnumerator Start()
    {
        while (Application.isEditor && !Input.GetKey(KeyCode.Space))
        {
            yield return 0;
        }

        Application.LoadLevelAsync("scene");
    }
}
