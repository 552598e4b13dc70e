/*
 * Steps through a list of objects one at a time: Start shows the first, and each Next shows the
 * following one and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class Credits : MonoBehaviour
{
    private int objId;

    public List<GameObject> objs;

    private void Start()
    {
        objId = -1;
        Next();
    }

    public void Next()
    {
        objId++;
        for (var i = 0; i < objs.Count; i++)
        {
            objs[i].SetActiveWithCheck(i == objId);
        }

        // Once Next moves past the last object, all are hidden and the enclosing SubSceneState is
        // ended; an empty list ends it at Start.
        if (objId >= objs.Count)
            GetComponentInParent<SubSceneState>().End();
    }
}
