/*
 * Marks a cable end and points to the transform where its plug visually connects.
 */
using UnityEngine;

public class CableEnd : MonoBehaviour
{
    public Transform visualConnectionPoint;

    private void Reset()
    {
        // When the component is reset in the editor, this field is filled from a direct child with
        // this name, or null if none exists.
        visualConnectionPoint = transform.Find("plug-connection-circle");
    }

    private void Update()
    {
    }
}
