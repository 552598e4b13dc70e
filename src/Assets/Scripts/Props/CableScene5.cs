/*
 * Once chainFinished is set, each UpdateConnected call inverts the camera while either connection
 * is made. It invokes onSecondConnected when both are connected and released.
 */
using UnityEngine;
using UnityEngine.Events;

public class CableScene5 : MonoBehaviour
{
    public bool chainFinished { get; set; }

    public PlugConnectionEvent topConnection;
    public PlugConnectionEvent bottomConnection;
    public UnityEvent onSecondConnected; 

    public void UpdateConnected()
    {
        if (chainFinished)
        {
            GameScene.mainCamera.isInverted = topConnection.connected || bottomConnection.connected;
            // Fires on every call where both are connected and released, not only the first time.
            if (topConnection.connectedAndReleased && bottomConnection.connectedAndReleased)
                onSecondConnected.Invoke();
        }
    }
}
