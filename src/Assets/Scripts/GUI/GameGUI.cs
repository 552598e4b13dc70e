/*
 * Holds the single GUI root: the static instance, its state machine and the loading overlay.
 */
using UnityEngine;

public class GameGUI : MonoBehaviour
{
    public static GameGUI instance;

    public GameObject loading;
    public GameObject fullscreen;

    public ObjectFSM fsm { get; private set; }

    private void Awake()
    {
        instance = this;
        fsm = GetComponent<ObjectFSM>();
        ShowLoading(false);
    }

    /// <summary>
    /// Static, so it depends on Awake having already set instance.
    /// </summary>
    public static void ShowLoading(bool show)
    {
        instance.loading.SetActiveWithCheck(show);
    }
}
