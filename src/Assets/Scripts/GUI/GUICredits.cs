/*
 * Switches the GUI state machine to GUILevels when Escape is pressed.
 */
using UnityEngine;

public class GUICredits : MonoBehaviour
{
    void Start()
    {
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            GameGUI.instance.fsm.SetStateByType<GUILevels>();
    }
}
