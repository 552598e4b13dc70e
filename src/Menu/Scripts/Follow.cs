/*
 * Moves this object to the target's position each LateUpdate, optionally keeping the offset
 * measured at Start; target must be set by Start.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public Transform target;
    public bool keepInitialOffset = false;
    private Vector3 initialOffset;

   void Start()
   {
        initialOffset = transform.position - target.position;
   }

   void LateUpdate()
   {
      transform.position = target.position + (keepInitialOffset ? initialOffset : Vector3.zero);
   }

}
