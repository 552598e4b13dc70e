/*
 * Cable puzzle: the first plugged release ends the "title" step and each later one ends
 * "nextcable". Plugging inverts the camera only after the title.
 */
using UnityEngine;

public class CableScene1 : MonoBehaviour
{
    private bool titleShown;

    void Start()
    {
    }

    public void OnReleasePlugged()
    {
        if (!titleShown)
        {
            titleShown = true;
            GetComponentInParent<SubSceneState>().End("title");
        }
        else
        {
            GetComponentInParent<SubSceneState>().End("nextcable");
        }
    }

    public void OnPlug()
    {
        if (titleShown)
        {
            GameScene.mainCamera.Invert();
        }
    }

}
