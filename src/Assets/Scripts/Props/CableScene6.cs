/*
 * Resets the camera scale multiplier and moves the camera 0.5 units down.
 */
using UnityEngine;

public class CableScene6 : MonoBehaviour
{
    public void ZoomOut()
    {
        GameScene.mainCamera.scaleMultiplier = 1f;
        // Relative move, so each call shifts the camera another 0.5 units.
        GameScene.mainCamera.transform.position += Vector3.up * -0.5f;
    }
}
