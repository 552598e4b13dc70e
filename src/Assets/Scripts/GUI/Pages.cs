/*
 * Shows one page of a list at a time, with left/right buttons that step through it. Enabling the
 * object always returns to the first page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pages : MonoBehaviour
{
	public List<GameObject> objs;
	public Button leftButton;
	public Button rightButton;

	int currentPageId = -1;

	void Start () 
	{
		leftButton.onClick.AddListener(Previous);
		rightButton.onClick.AddListener(Next);
	}

	void OnEnable()
	{
		SetPage (0);
	}

	void OnDestroy()
	{
		leftButton.onClick.RemoveListener(Previous);
		rightButton.onClick.RemoveListener(Next);
	}
	
	public void Next()
    {
        SetPage(currentPageId + 1);
	}

	public void Previous()
	{
        SetPage(currentPageId - 1);
    }

	public void SetPage(int id)
	{
        // Out-of-range requests are ignored, so Next on the last page and Previous on the first do
        // nothing. With an empty list, SetPage(0) also returns.
        if (id < 0 || id > objs.Count - 1)
            return;

        currentPageId = id;

        for (int i = 0; i < objs.Count; i++)
            objs[i].SetActiveWithCheck(i == currentPageId);

        // With 3 pages, page 0 hides the left arrow and page 2 hides the right one.
        leftButton.gameObject.SetActiveWithCheck(currentPageId > 0);
        rightButton.gameObject.SetActiveWithCheck(currentPageId < objs.Count - 1);
	}
}
