/*
 * At Start, instantiates the button prefab six times under this object, giving each LevelButton a
 * zero-based scene id and a one-based label (ids 0 to 5, labels 1 to 6).
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateButtonForLevels : MonoBehaviour
{
    public GameObject buttonPrefab;
    private int sceneCount = 6;

    private void Start()
    {
        for (int i = 0; i < sceneCount; i++)
        {
            GameObject newButton = GameObject.Instantiate(buttonPrefab);
            newButton.transform.SetParent(transform);
            // SetParent keeps world position by default, which can change the local scale under a
            // scaled canvas, so it is reset to one afterwards.
            newButton.transform.localScale = Vector3.one;
            newButton.GetComponent<LevelButton>().sceneId = i;
            newButton.GetComponentInChildren<Text>().text = (i+1).ToString();
        }

    }

}
